/*
 * Commands the other player's army in a PvP battle. Units the other player creates arrive as
 * network messages and are built here as side B units under the sender's names (messages that
 * came before the battle scene are built on start); messages for a unit that did not exist yet
 * are played once it has started. Twice a second it sends this side's waypoints, and it binds the
 * other player's towers to their camps.
 */
using System.Globalization;
using UnityEngine;

public class OnlineUserCommander2D : MonoBehaviour
{
    private const float WAYPOINT_INTERVAL = 0.5f;

    private static OnlineUserCommander2D _instance;
    public static OnlineUserCommander2D Instance { get { return _instance; } }
    public static bool IsExsit { get { return _instance != null; } }

    void Awake()
    {
        _instance = this;
        UnitManager2D.UnitStartedEndEvent += OnUnitStarted;
        OnlinePathPointCollector.Inst.Reset();
    }

    void Start()
    {
        UnitNetMessageCacheManager.Instance.ReadAllCreateMessageAfterEnterBattleScene();
        InvokeRepeating("SendWayPoints", WAYPOINT_INTERVAL, WAYPOINT_INTERVAL);
    }

    void OnDestroy()
    {
        UnitManager2D.UnitStartedEndEvent -= OnUnitStarted;
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void SendWayPoints()
    {
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            NetworkManager_F.Instance.SendNextWayPoint();
        }
    }

    void OnUnitStarted(BasicUnit _unit)
    {
        if (!_unit.IsA)
        {
            UnitNetMessageCacheManager.Instance.ReadUnitMessageCache(_unit.gameObject.name);
        }
    }

    /// <summary>"code|level|x|y|z|name"</summary>
    public void CreateArmyByRemoteData(string _data)
    {
        string[] f = _data.Split('|');
        Vector3 pos = new Vector3(Parse(f[2]), Parse(f[3]), Parse(f[4]));
        UnitFactory2D.Instance.CreateNetUnit(f[0], f[5], int.Parse(f[1]), pos);
    }

    /// <summary>"code|level|x|y|z|tx|ty|tz|name"</summary>
    public void CreateArmyByRemoteDataWithTarPos(string _data)
    {
        string[] f = _data.Split('|');
        Vector3 pos = new Vector3(Parse(f[2]), Parse(f[3]), Parse(f[4]));
        Vector3 tar = new Vector3(Parse(f[5]), Parse(f[6]), Parse(f[7]));
        UnitFactory2D.Instance.CreateNetUnit(f[0], f[8], int.Parse(f[1]), pos, tar);
    }

    /// <summary>The camp is named by its x position.</summary>
    public void HandleTowerBindData(BasicUnit _unit, string _bornPointID)
    {
        float x = Parse(_bornPointID);
        foreach (MiddleBornPoint mbp in BornPointMgr.Instance.AllBornPointList)
        {
            if (mbp != null && Mathf.Abs(mbp.transform.position.x - x) < 1f)
            {
                mbp.BindTowerUnit(_unit);
                return;
            }
        }
        MyDebug.Debug.LogError("HandleTowerBindData: no camp at " + _bornPointID);
    }

    static float Parse(string _s)
    {
        return float.Parse(_s, CultureInfo.InvariantCulture);
    }
}
