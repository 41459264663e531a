/*
 * Keeps the world map's cities as the server sends them (CityData: level, open, active, captured,
 * and their times) and the mission the player is on. The brief info of the current mission gives
 * its id, level and city type; in an online battle the mission is the PvP one. New missions are the
 * open, active, uncaptured cities not seen before; Timing looks for them again and tells the main
 * menu how many there are. Battle results go to the server, whose reply brings the rewards and the
 * new profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTo.MiniJSON;

public class CityManager : MonoSingleton<CityManager>
{
    public const string PVP_MISSION_ID = "PVP";

    public Dictionary<string, CityData> CityDataDic = new Dictionary<string, CityData>();
    public List<string> NewMissions = new List<string>();
    /// <summary>
    /// Set when the menu is reached from a battle, so the play button opens the map at once.
    /// </summary>
    public bool AutoGotoMap;

    private List<string> seenMissions = new List<string>();
    private string missionId = string.Empty;

    /// <summary>
    /// The story mission chosen on the map; online battles are always the PvP mission.
    /// </summary>
    public string currentMissionId
    {
        get
        {
            if (GlobalStateKeeper.Instance.IsInState(GlobalState.Online))
            {
                return PVP_MISSION_ID;
            }
            return missionId;
        }
        set { missionId = value; }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A JSON list of city tables, [{"id":"g1","lv":"1","active":"1","cap":"0",...}], each read by
    /// CityData.Init.
    /// </summary>
    public void Import(string _json)
    {
        CityDataDic.Clear();
        if (!string.IsNullOrEmpty(_json))
        {
            List<object> list = Json.Deserialize(_json) as List<object>;
            if (list != null)
            {
                foreach (object item in list)
                {
                    CityData city = new CityData();
                    city.Init((Dictionary<string, object>)item);
                    CityDataDic[city.id] = city;
                }
            }
        }
        Timing();
    }

    public CityData GetCityData(string _cityId)
    {
        CityData city = null;
        if (!string.IsNullOrEmpty(_cityId))
        {
            CityDataDic.TryGetValue(_cityId, out city);
        }
        return city;
    }

    /// <summary>
    /// The city's level, at least 1; the PvP mission is fought at the headquarters level.
    /// </summary>
    public int GetMissionLevel(string _cityId)
    {
        if (_cityId == PVP_MISSION_ID)
        {
            return Headquarter.Inst.Level;
        }
        CityData city = GetCityData(_cityId);
        return city == null ? 1 : Mathf.Max(1, city.lv);
    }

    /// <summary>
    /// Read from the id as the map names its icons: gN enemy, iN iron mine, bN boss, sN super boss,
    /// h home, ARMOR and PLANE the factories, PVP the online battle.
    /// </summary>
    public CityType CurrentCityType(string _cityId)
    {
        if (string.IsNullOrEmpty(_cityId))
        {
            return CityType.Null;
        }
        switch (_cityId)
        {
            case PVP_MISSION_ID:
                return CityType.PVP;
            case "h":
                return CityType.Home;
            case "ARMOR":
                return CityType.ArmorFactory;
            case "PLANE":
                return CityType.PlaneFactory;
        }
        switch (_cityId[0])
        {
            case 'g':
                return CityType.Enemy;
            case 'i':
                return CityType.IronMine;
            case 'b':
                return CityType.Boss;
            case 's':
                return CityType.SuperBoss;
        }
        return CityType.Null;
    }

    public MissionBriefInfo GetCurrentMissionBriefInfo()
    {
        MissionBriefInfo info = new MissionBriefInfo();
        info.missionID = currentMissionId;
        info.missionLevel = GetMissionLevel(info.missionID);
        info.cityType = CurrentCityType(info.missionID);
        return info;
    }

    /// <summary>
    /// Adds the missions that became available since the last look and reports their number.
    /// </summary>
    public void Timing()
    {
        foreach (CityData city in CityDataDic.Values)
        {
            bool available = city.isOpen && city.active && !city.cap;
            if (available && !seenMissions.Contains(city.id))
            {
                seenMissions.Add(city.id);
                NewMissions.Add(city.id);
            }
            else if (!available)
            {
                seenMissions.Remove(city.id);
                NewMissions.Remove(city.id);
            }
        }
        Messenger<int>.Broadcast("NewMissionOpen", NewMissions.Count);
    }

    public void WinMission(string _missionId, Dictionary<string, int> _lostUnits, Dictionary<string, Dictionary<int, int>> _killedUnits, int _fightTime)
    {
        Hashtable req = BattleRequest(_lostUnits, _killedUnits, _fightTime);
        req["missionId"] = _missionId;
        UserWWWService.inst.RPC("WinMission", req.toJson());
    }

    public void LoseMission(Dictionary<string, int> _lostUnits, Dictionary<string, Dictionary<int, int>> _killedUnits, int _fightTime)
    {
        Hashtable req = BattleRequest(_lostUnits, _killedUnits, _fightTime);
        req["missionId"] = missionId;
        UserWWWService.inst.RPC("LoseMission", req.toJson());
    }

    /// <summary>
    /// The result page waits for the server's reply either way, so showing it at once needs
    /// nothing more here.
    /// </summary>
    public void PvpReward(Dictionary<string, int> _lostUnits, Dictionary<string, Dictionary<int, int>> _killedUnits, int _fightTime,
        int _myLevel, int _enemyLevel, FightResult _result, int _killStronghold, bool _showDirect)
    {
        Hashtable req = BattleRequest(_lostUnits, _killedUnits, _fightTime);
        req["myLevel"] = _myLevel;
        req["enemyLevel"] = _enemyLevel;
        req["result"] = _result.ToString();
        req["killStronghold"] = _killStronghold;
        UserWWWService.inst.RPC("PvpReward", req.toJson());
    }

    /// <summary>
    /// {"lost":{unitCode:count},"killed":{unitCode:{level:count}},"fightTime":seconds}
    /// </summary>
    private Hashtable BattleRequest(Dictionary<string, int> _lostUnits, Dictionary<string, Dictionary<int, int>> _killedUnits, int _fightTime)
    {
        Hashtable lost = new Hashtable();
        foreach (KeyValuePair<string, int> kv in _lostUnits)
        {
            lost[kv.Key] = kv.Value;
        }
        Hashtable killed = new Hashtable();
        foreach (KeyValuePair<string, Dictionary<int, int>> kv in _killedUnits)
        {
            Hashtable levels = new Hashtable();
            foreach (KeyValuePair<int, int> level in kv.Value)
            {
                levels[level.Key.ToString()] = level.Value;
            }
            killed[kv.Key] = levels;
        }
        Hashtable req = new Hashtable();
        req["lost"] = lost;
        req["killed"] = killed;
        req["fightTime"] = _fightTime;
        return req;
    }
}
