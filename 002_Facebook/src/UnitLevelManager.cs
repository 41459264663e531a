/*
 * Keeps every unit type's level and its one running upgrade, as a scene-persistent singleton. An
 * upgrade is paid in silver and iron, any shortfall in diamonds; it runs on the server clock and a
 * repeating check completes it once the rest time reaches zero. Finishing now and upgrading at once
 * cost diamonds; cancelling returns half the silver and iron. Each operation is sent to the server
 * with an UpdateUnitLevel RPC named by the operation, as the workshops do with UpdateWorkshop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitLevelManager : MonoBehaviour
{
    #region singleton
    private static UnitLevelManager _inst = null;
    public static UnitLevelManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType(typeof(UnitLevelManager)) as UnitLevelManager;
                if (_inst == null)
                {
                    GameObject go = new GameObject("UnitLevelManager");
                    _inst = go.AddComponent<UnitLevelManager>();
                }
                _inst.gameObject.name = _inst.GetType().ToString();
            }
            return _inst;
        }
    }
    #endregion

    private Dictionary<string, UnitLevelInfo> levelInfos = new Dictionary<string, UnitLevelInfo>();

    private void Awake()
    {
        if (_inst != null && _inst != this)
        {
            Destroy(gameObject);
            return;
        }
        _inst = this;
        DontDestroyOnLoad(gameObject);
        InvokeRepeating("RefreshState", 1f, 0.5f);
    }

    /// <summary>
    /// {"unitCode":{"state":0|1,"level":n,"time":serverSeconds},...}; units not listed are at
    /// level 1.
    /// </summary>
    public void Load(string _jsonInfo)
    {
        // The pages hold on to the infos they show, so a unit keeps its info object over a reload.
        Dictionary<string, UnitLevelInfo> old = levelInfos;
        levelInfos = new Dictionary<string, UnitLevelInfo>();
        if (string.IsNullOrEmpty(_jsonInfo))
        {
            return;
        }
        Hashtable table = MiniJsonExtensions.hashtableFromJson(_jsonInfo);
        if (table == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in table)
        {
            Hashtable infoTable = entry.Value as Hashtable;
            if (infoTable != null)
            {
                UnitLevelInfo info;
                if (!old.TryGetValue(entry.Key.ToString(), out info))
                {
                    info = new UnitLevelInfo(entry.Key.ToString());
                }
                info.Load(infoTable);
                levelInfos[info.UnitCode] = info;
            }
        }
    }

    public UnitLevelInfo GetUnitLevelInfo(string _unitCode)
    {
        UnitLevelInfo info = null;
        if (!levelInfos.TryGetValue(_unitCode, out info))
        {
            info = new UnitLevelInfo(_unitCode);
            levelInfos[_unitCode] = info;
        }
        return info;
    }

    public int GetUnitLevel(string _unitCode)
    {
        return GetUnitLevelInfo(_unitCode).Level;
    }

    /// <summary>
    /// Only one unit upgrades at a time; this finds it.
    /// </summary>
    public bool IsUpgrading(out UnitLevelInfo _info)
    {
        foreach (UnitLevelInfo info in levelInfos.Values)
        {
            if (info.CurState == UnitLevelInfo.State.Upgrade)
            {
                _info = info;
                return true;
            }
        }
        _info = null;
        return false;
    }

    public bool IsEnoughToUpgrade(string _unitCode)
    {
        UnitUpgradeCost cost = GetUnitLevelInfo(_unitCode).UpgradeCost;
        return Player.Instance.Silver >= cost.gold && Player.Instance.Iron >= cost.iron;
    }

    public bool IsEnoughToFinishWait(string _unitCode)
    {
        return Player.Instance.Gold >= GetUnitLevelInfo(_unitCode).GetFinishWaitNeedDiamond();
    }

    public void Upgrade(string _unitCode)
    {
        UnitLevelInfo info = GetUnitLevelInfo(_unitCode);
        if (info.CurState != UnitLevelInfo.State.None || info.Level >= UnitLevelInfo.MAX_LEVEL)
        {
            return;
        }

        // Silver and iron are spent first; whatever is short is bought with diamonds.
        UnitUpgradeCost cost = info.UpgradeCost;
        Player player = Player.Instance;
        int lackGold = cost.gold - player.Silver;
        int lackIron = cost.iron - player.Iron;
        int diamond = (lackGold > 0 ? Util.GoldToDiamond(lackGold) : 0) + (lackIron > 0 ? Util.IronToDiamond(lackIron) : 0);
        player.Silver -= lackGold > 0 ? player.Silver : cost.gold;
        player.Iron -= lackIron > 0 ? player.Iron : cost.iron;
        player.Gold -= diamond;

        if (cost.time == 0)
        {
            CompleteUpgrade(info);
        }
        else
        {
            info.SetState(UnitLevelInfo.State.Upgrade);
        }
        RequestUpdate("upgrade", _unitCode, -1);
    }

    public void FinishWait(string _unitCode)
    {
        UnitLevelInfo info = GetUnitLevelInfo(_unitCode);
        if (info.CurState != UnitLevelInfo.State.Upgrade)
        {
            return;
        }
        // The rest time is sent before the state changes, as the workshops do.
        RequestUpdate("finishWait", _unitCode, (int)info.UpgradeRestTime);
        Player.Instance.Gold -= info.GetFinishWaitNeedDiamond();
        CompleteUpgrade(info);
    }

    public void InstantUpgrade(string _unitCode)
    {
        UnitLevelInfo info = GetUnitLevelInfo(_unitCode);
        if (info.CurState != UnitLevelInfo.State.None || info.Level >= UnitLevelInfo.MAX_LEVEL)
        {
            return;
        }
        Player.Instance.Gold -= info.GetInstantUpgradeNeedDiamond();
        CompleteUpgrade(info);
        RequestUpdate("instantUpgrade", _unitCode, -1);
    }

    public void CancelUpgrade(string _unitCode)
    {
        UnitLevelInfo info = GetUnitLevelInfo(_unitCode);
        if (info.CurState != UnitLevelInfo.State.Upgrade)
        {
            return;
        }
        // Half of the silver and iron comes back, rounded down, as for a workshop.
        UnitUpgradeCost cost = info.UpgradeCost;
        Player.Instance.Silver += Mathf.FloorToInt(cost.gold * 0.5f);
        Player.Instance.Iron += Mathf.FloorToInt(cost.iron * 0.5f);
        info.SetState(UnitLevelInfo.State.None);
        RequestUpdate("cancelUpgrade", _unitCode, -1);
    }

    private void RefreshState()
    {
        UnitLevelInfo info;
        if (IsUpgrading(out info) && info.UpgradeRestTime <= 0)
        {
            CompleteUpgrade(info);
            RequestUpdate("completeUpgrade", info.UnitCode, -1);
        }
    }

    /// <summary>
    /// The experience is that of the level just left, read before the level rises.
    /// </summary>
    private void CompleteUpgrade(UnitLevelInfo _info)
    {
        Player.Instance.AddExp(_info.UpgradeCost.expAdd);
        _info.SetLevel(_info.Level + 1);
        _info.SetState(UnitLevelInfo.State.None);
        Messenger<string>.Broadcast("UnitCompleteUpgrade", _info.UnitCode);
    }

    /// <summary>
    /// A negative rest time is left out of the request.
    /// </summary>
    private void RequestUpdate(string _operate, string _unitCode, int _restTime)
    {
        Hashtable reqTable = new Hashtable();
        reqTable["operate"] = _operate;
        reqTable["unitCode"] = _unitCode;
        if (_restTime >= 0)
        {
            reqTable["restTime"] = _restTime;
        }
        UserWWWService.inst.RPC("UpdateUnitLevel", reqTable.toJson());
    }
}
