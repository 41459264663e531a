/*
 * Knows the defensive positions of the battlefield. FindNearDefence picks, for the side given,
 * the nearest position ahead (towards the enemy) or, when falling back, the nearest one behind,
 * optionally skipping positions held by the other side and one position to leave out.
 * DetectDefence finds the position under a dragged soldier and highlights it; EndDetect ends the
 * highlight.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefenceManager
{
    private static DefenceManager _instance;
    public static DefenceManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DefenceManager();
            }
            return _instance;
        }
    }

    private List<Defence> defences = new List<Defence>();
    private Defence detected;

    public void Register(Defence _defence)
    {
        if (!defences.Contains(_defence))
        {
            defences.Add(_defence);
        }
    }

    public void Unregister(Defence _defence)
    {
        defences.Remove(_defence);
        if (detected == _defence)
        {
            detected = null;
        }
    }

    /// <param name="_site">Side that is looking; Left attacks towards +x, Right towards -x.</param>
    /// <param name="_fallBack">True: look behind the position (towards the own side).</param>
    /// <param name="_avoidHeld">True: skip positions held by the other side's soldiers.</param>
    /// <param name="_except">Position not to return (the one just left).</param>
    public Defence FindNearDefence(Vector3 _pos, BattleSite _site, bool _fallBack, bool _avoidHeld, Defence _except = null)
    {
        bool isLeft = _site == BattleSite.Left;
        bool siteIsA = BattleManager.Inst.GetBattleSite(true) == _site;
        Defence best = null;
        float bestDis = float.MaxValue;
        foreach (Defence d in defences)
        {
            if (d == null || d == _except)
            {
                continue;
            }
            float dx = d.Center.x - _pos.x;
            bool ahead = isLeft ? dx > 0f : dx < 0f;
            if (ahead == _fallBack)
            {
                continue;
            }
            if (_avoidHeld && d.CountHolders(!siteIsA) > 0)
            {
                continue;
            }
            Vector3 diff = d.Center - _pos;
            diff.z = 0f;
            float dis = diff.sqrMagnitude;
            if (dis < bestDis)
            {
                bestDis = dis;
                best = d;
            }
        }
        return best;
    }

    public Defence DetectDefence(Vector3 _point, BattleSite _site)
    {
        bool siteIsA = BattleManager.Inst.GetBattleSite(true) == _site;
        Defence found = null;
        foreach (Defence d in defences)
        {
            if (d != null && d.Contains(_point) && d.CountHolders(!siteIsA) == 0)
            {
                found = d;
                break;
            }
        }
        if (found != detected)
        {
            if (detected != null)
            {
                detected.SetHighlight(false);
            }
            if (found != null)
            {
                found.SetHighlight(true);
            }
            detected = found;
        }
        return found;
    }

    public void EndDetect()
    {
        if (detected != null)
        {
            detected.SetHighlight(false);
            detected = null;
        }
    }
}
