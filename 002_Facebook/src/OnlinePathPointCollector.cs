/*
 * Keeps the two players' moving units on the same ways in PvP. CollectNextPointsData writes the
 * next waypoint of each of this side's moving ground units ("name,x,y;..."); the other side hands
 * the text with the sender's network time to DispatchNextPointData, which steers the matching
 * units there. Packets older than the last one used are dropped (they travel unreliably).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class OnlinePathPointCollector
{
    private static OnlinePathPointCollector _inst;
    public static OnlinePathPointCollector Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new OnlinePathPointCollector();
            }
            return _inst;
        }
    }

    private double lastDispatchTime = double.MinValue;

    public string CollectNextPointsData()
    {
        StringBuilder sb = new StringBuilder();
        foreach (BasicUnit unit in UnitManager2D.Instance.UnitListA)
        {
            if (!(unit is GroundMovableUnit) || unit.CurState != UnitState.Move)
            {
                continue;
            }
            Vector3 next = ((MovableUnit)unit).GetNextWayPoint();
            if (sb.Length > 0)
            {
                sb.Append(';');
            }
            sb.Append(unit.gameObject.name).Append(',')
              .Append(next.x.ToString("F1", CultureInfo.InvariantCulture)).Append(',')
              .Append(next.y.ToString("F1", CultureInfo.InvariantCulture));
        }
        return sb.ToString();
    }

    public void DispatchNextPointData(string _data, double _time)
    {
        if (_time < lastDispatchTime)
        {
            return;
        }
        lastDispatchTime = _time;
        if (string.IsNullOrEmpty(_data))
        {
            return;
        }
        foreach (string entry in _data.Split(';'))
        {
            string[] f = entry.Split(',');
            if (f.Length != 3)
            {
                continue;
            }
            BasicUnit unit;
            if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(f[0], out unit) && unit is MovableUnit)
            {
                Vector3 next = unit.transform.position;
                next.x = float.Parse(f[1], CultureInfo.InvariantCulture);
                next.y = float.Parse(f[2], CultureInfo.InvariantCulture);
                ((MovableUnit)unit).SetNextWayPoint(next);
            }
        }
    }

    /// <summary>A new match starts with any packet time.</summary>
    public void Reset()
    {
        lastDispatchTime = double.MinValue;
    }
}
