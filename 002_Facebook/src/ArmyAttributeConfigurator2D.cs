/*
 * Gives a unit that is being initialised its numbers from the config tables: the unit's initial
 * attributes (category, attack range, rate and aim time), plus every upgrade up to its level
 * (health, speed, attack range, critical and avoid rates).
 */
using UnityEngine;

public static class ArmyAttributeConfigurator2D
{
    public static void ConfigAttribute(GeneralUnit _unit)
    {
        UnitInitAttr initAttr = BasicAttrManager.instance.GetUnitInitAttr(_unit.UnitCode);
        UnitUpgradeAttr upgradeAttr = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(_unit.UnitCode, _unit.Level);

        _unit.InitAttr = initAttr;
        _unit.MaxHealth = initAttr.hp + upgradeAttr.GetAttrVal(UnitAttrType.Hp);
        _unit.Health = _unit.MaxHealth;
        _unit.NormalSpeed = initAttr.speed + upgradeAttr.GetAttrVal(UnitAttrType.MovSpd);
        _unit.CriRate = Mathf.RoundToInt(initAttr.cri + upgradeAttr.GetAttrVal(UnitAttrType.Cri));
        _unit.AvoidRate = initAttr.avoid + upgradeAttr.GetAttrVal(UnitAttrType.Avoid);
        _unit.Category = initAttr.category;
        _unit.FixedAtkRange = initAttr.atkDist + upgradeAttr.GetAttrVal(UnitAttrType.AtkRng);
        // atkFreq is attacks a second (the unit's DPS is damage times atkFreq); the aim time
        // holds the first shot after a new state.
        _unit.AttackInterval = 1f / initAttr.atkFreq;
        _unit.FixedAPT = initAttr.aimDuration;
    }
}
