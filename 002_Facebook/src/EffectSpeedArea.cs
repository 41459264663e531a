/*
 * A patch of rough ground (wire, mud) that slows ground units: a rectangle of the given size
 * around the object. Twice a second it slows the units that came in and gives their speed back to
 * those who left. ClearRecord forgets who is inside, for a new battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectSpeedArea : MonoBehaviour
{
    private const float CHECK_INTERVAL = 0.5f;

    // unit -> the area slowing it
    private static Dictionary<BasicUnit, EffectSpeedArea> records = new Dictionary<BasicUnit, EffectSpeedArea>();

    public Vector2 size = new Vector2(200f, 150f);

    private float lastCheckTime;

    public static void ClearRecord()
    {
        records.Clear();
    }

    void Update()
    {
        if (Time.time - lastCheckTime < CHECK_INTERVAL)
        {
            return;
        }
        lastCheckTime = Time.time;
        CheckUnits(UnitManager2D.Instance.UnitListA);
        CheckUnits(UnitManager2D.Instance.UnitListB);
    }

    void CheckUnits(List<BasicUnit> _units)
    {
        Vector3 c = transform.position;
        for (int i = 0; i < _units.Count; i++)
        {
            BasicUnit unit = _units[i];
            if (unit == null || !(unit is GroundMovableUnit))
            {
                continue;
            }
            Vector3 d = unit.transform.position - c;
            bool inside = Mathf.Abs(d.x) <= size.x * 0.5f && Mathf.Abs(d.y) <= size.y * 0.5f;
            EffectSpeedArea current;
            records.TryGetValue(unit, out current);
            if (inside && current == null)
            {
                records[unit] = this;
                GroupManager.Instance.GroupEnterSpeedArea(unit);
            }
            else if (!inside && current == this)
            {
                records.Remove(unit);
                GroupManager.Instance.GroupExitSpeedArea(unit);
            }
        }
    }

    void OnDestroy()
    {
        List<BasicUnit> inside = new List<BasicUnit>();
        foreach (KeyValuePair<BasicUnit, EffectSpeedArea> kv in records)
        {
            if (kv.Value == this)
            {
                inside.Add(kv.Key);
            }
        }
        foreach (BasicUnit unit in inside)
        {
            records.Remove(unit);
            if (unit != null)
            {
                GroupManager.Instance.GroupExitSpeedArea(unit);
            }
        }
    }
}
