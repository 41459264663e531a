/*
 * A defensive position on the battlefield (trench, sandbag ring): a rectangle of the given size
 * around the object. Twice a second it puts the soldiers standing inside into defence (they dodge
 * more) and takes out those who left. It registers with DefenceManager while enabled, blinks its
 * highlight while a dragged soldier points at it, and when it is destroyed it frees its soldiers
 * and tells DefenceDestroyEvt. ClearRecord forgets who stood where, for a new battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Defence : MonoBehaviour
{
    private const float CHECK_INTERVAL = 0.5f;

    public static event Action<Defence> DefenceDestroyEvt;

    // soldier -> the defence it stands in
    private static Dictionary<BasicUnit, Defence> records = new Dictionary<BasicUnit, Defence>();

    public Vector2 size = new Vector2(200f, 150f);
    public TwinkleSprite highlight;

    private float lastCheckTime;

    public Vector3 Center
    {
        get { return transform.position; }
    }

    public static void ClearRecord()
    {
        records.Clear();
    }

    public bool Contains(Vector3 _point)
    {
        Vector3 d = _point - transform.position;
        return Mathf.Abs(d.x) <= size.x * 0.5f && Mathf.Abs(d.y) <= size.y * 0.5f;
    }

    /// <summary>Number of units of side A (true) or B (false) standing in it.</summary>
    public int CountHolders(bool _isA)
    {
        int count = 0;
        foreach (KeyValuePair<BasicUnit, Defence> kv in records)
        {
            if (kv.Value == this && kv.Key != null && kv.Key.IsA == _isA)
            {
                count++;
            }
        }
        return count;
    }

    public Vector3 GetRandomPoint()
    {
        Vector3 p = transform.position;
        p.x += UnityEngine.Random.Range(-size.x * 0.5f, size.x * 0.5f);
        p.y += UnityEngine.Random.Range(-size.y * 0.5f, size.y * 0.5f);
        return p;
    }

    /// <summary>The point itself if it lies inside, else the nearest point inside; always on the road.</summary>
    public Vector3 GetSuitablePoint(Vector3 _point)
    {
        Vector3 c = transform.position;
        _point.x = Mathf.Clamp(_point.x, c.x - size.x * 0.5f, c.x + size.x * 0.5f);
        _point.y = Mathf.Clamp(_point.y, c.y - size.y * 0.5f, c.y + size.y * 0.5f);
        return RoadManager.ClampPoint(_point);
    }

    public void SetHighlight(bool _on)
    {
        if (highlight != null)
        {
            highlight.SetWork(_on);
        }
    }

    void OnEnable()
    {
        DefenceManager.Instance.Register(this);
    }

    void OnDisable()
    {
        DefenceManager.Instance.Unregister(this);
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
        for (int i = 0; i < _units.Count; i++)
        {
            BasicUnit unit = _units[i];
            if (unit == null || unit.Category != ArmyCategory.SOLDIERS)
            {
                continue;
            }
            Defence current;
            records.TryGetValue(unit, out current);
            bool inside = Contains(unit.transform.position);
            if (inside && current == null)
            {
                records[unit] = this;
                unit.EnterDefence();
            }
            else if (!inside && current == this)
            {
                records.Remove(unit);
                unit.ExitDefence();
            }
        }
    }

    void OnDestroy()
    {
        List<BasicUnit> holders = new List<BasicUnit>();
        foreach (KeyValuePair<BasicUnit, Defence> kv in records)
        {
            if (kv.Value == this)
            {
                holders.Add(kv.Key);
            }
        }
        foreach (BasicUnit unit in holders)
        {
            records.Remove(unit);
            if (unit != null)
            {
                unit.ExitDefence();
            }
        }
        if (DefenceDestroyEvt != null)
        {
            DefenceDestroyEvt(this);
        }
    }
}
