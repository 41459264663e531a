/*
 * One unit type's level and upgrade state, kept the way a workshop keeps its own: the level, the
 * state (None or Upgrade) and the server time the state began. The upgrade out of the current level
 * costs what UnitUpgradeCost holds for that level; the rest time, progress and the diamond prices
 * of finishing now or upgrading at once are worked out from it. Loads from the
 * {state,level,time} table the server keeps.
 */
using System.Collections;

public class UnitLevelInfo
{
    public enum State { None, Upgrade }

    public const int MAX_LEVEL = 12;

    private string unitCode;
    private int level = 1;
    private State curState = State.None;
    private double enterStateTime;

    public UnitLevelInfo(string _unitCode)
    {
        unitCode = _unitCode;
    }

    public string UnitCode { get { return unitCode; } }
    public int Level { get { return level; } }
    public State CurState { get { return curState; } }

    /// <summary>
    /// Cost of the upgrade from the current level to the next.
    /// </summary>
    public UnitUpgradeCost UpgradeCost
    {
        get { return BasicAttrManager.instance.GetUnitUpgradeCost(unitCode, level); }
    }

    public double UpgradeRestTime
    {
        get
        {
            if (curState != State.Upgrade)
            {
                return 0;
            }
            double restTime = UpgradeCost.time - (ServersTime.Inst.ServerTime - enterStateTime);
            return restTime < 0 ? 0 : restTime;
        }
    }

    public float UpgradeProgress
    {
        get
        {
            int duration = UpgradeCost.time;
            if (curState != State.Upgrade || duration <= 0)
            {
                return 1f;
            }
            return UnityEngine.Mathf.Clamp01((float)((ServersTime.Inst.ServerTime - enterStateTime) / duration));
        }
    }

    public int GetInstantUpgradeNeedDiamond()
    {
        UnitUpgradeCost cost = UpgradeCost;
        return Util.GoldToDiamond(cost.gold) + Util.IronToDiamond(cost.iron) + Util.SccondToDiamond(cost.time);
    }

    public int GetFinishWaitNeedDiamond()
    {
        return DataUtil.UnitUpgradeSpeedUpDiamond(UpgradeRestTime);
    }

    public void SetState(State _state)
    {
        curState = _state;
        enterStateTime = ServersTime.Inst.ServerTime;
    }

    public void SetLevel(int _level)
    {
        level = UnityEngine.Mathf.Clamp(_level, 1, MAX_LEVEL);
    }

    /// <summary>
    /// {"state":0|1,"level":n,"time":serverSeconds}; the time is restored after the state so the
    /// rest time carries on from the saved start.
    /// </summary>
    public void Load(Hashtable _table)
    {
        SetState((State)int.Parse(_table["state"].ToString()));
        SetLevel(int.Parse(_table["level"].ToString()));
        enterStateTime = double.Parse(_table["time"].ToString());
    }
}
