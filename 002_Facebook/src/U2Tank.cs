/*
 * Picks a random target for a salvo, preferring armored units. An armored unit in range always
 * wins over any non-armored one. Air units are not excluded, and the picked unit is also stored in
 * attackTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class U2Tank : SimpleTank {
    protected override BasicUnit GetRandomTarget() {
        float tmpRange = GetAddAttackRange();//加成ds值
        BasicUnit _targetUnit = null;
        // Fresh lists are built on each call. canTargetList's initial value is replaced by one of
        // the two category lists.
        List<BasicUnit> canTargetList = new List<BasicUnit>();
        List<BasicUnit> armorCanTargetList = new List<BasicUnit>();
        List<BasicUnit> nonArmorCanTargetList = new List<BasicUnit>();
        // The value is a squared range: the scan range plus the bonus, squared. For example, a
        // squared scan range of 90000 (300) and a 100 bonus give 400², a limit of 160000.
        float minRange = Mathf.Pow(Mathf.Sqrt(this.CalcSqrtScanRange()) + tmpRange, 2);
        Vector3 myselfPos = _transform.position;
        List<BasicUnit> sourceList1 = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        for (int i = 0; i < sourceList1.Count; ++i) {
            BasicUnit unit = sourceList1[i];
            if (unit == null || unit.Health < float.Epsilon) {
                continue;
            }
            if (!IsFacedPoint(unit.transform.position)) {
                continue;
            }
            Vector3 relativePos = unit.transform.position - myselfPos;
            relativePos.z = 0;
            float sqrDistance = relativePos.sqrMagnitude;
            // Units exactly at the range limit count as in range.
            if (sqrDistance <= minRange) {
                if (unit.Category == ArmyCategory.ARMOR) {
                    armorCanTargetList.Add(unit);
                } else {
                    nonArmorCanTargetList.Add(unit);
                }
            }
        }
        if (armorCanTargetList.Count > 0) {
            canTargetList = armorCanTargetList;
        } else {
            canTargetList = nonArmorCanTargetList;
        }
        if (canTargetList.Count > 0) {
            int ranIdx = Random.Range(0, canTargetList.Count);
            _targetUnit = canTargetList[ranIdx];
            attackTarget = _targetUnit;
            return _targetUnit;
        }
        return null;
    }
}
