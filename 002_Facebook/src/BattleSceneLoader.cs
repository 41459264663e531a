/*
 * Pre-creates pooled battle units, then additively loads the battle scene, and exposes Progress
 * and IsDone for a loading screen to poll. Awake builds poolUnitCnt, a target count for each unit
 * code. The counts come from expedition units, from the opponent's army (local AI, remote player
 * or mission waves), and from a fixed pair of codes added for both sides. Start runs the
 * _PoolUnits coroutine, which creates one instance per frame until each code reaches its target
 * and advances progress by up to 0.8. LoadSecene then either finishes at once or runs _LoadScene
 * for the last 0.2. CalcPoolUnit must run before LoadResources, because the coroutine reads
 * poolUnitCnt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MyDebug;

/// <summary>
/// 战斗场景加载
/// </summary>
public class BattleSceneLoader : MonoBehaviour {
    /// <summary>
    /// Parent of every pre-created unit object; it is created in Awake so that SetRelattion has
    /// somewhere to attach units.
    /// </summary>
    GameObject initUnitRoot;

    // 初始化需要建造出来的单位个数
    Dictionary<string, int> poolUnitCnt;

    // 当前存储到缓存池中的个数
    Dictionary<string, int> pooledCnt = new Dictionary<string, int>();

    /// <summary>
    /// Runs from 0 to 1 and is written only by the two coroutines and by LoadSecene.
    /// </summary>
    float progress;
    public bool IsDone { get { return isDone; } }
    public float Progress { get { return progress; } }

    bool isDone;

    void Awake() {
        initUnitRoot = new GameObject("initUnitRoot");

        CalcPoolUnit();
    }

    void Start() {
        LoadResources();
    }

    /// <summary>
    /// Any code that was never added defaults to a target of one instance.
    /// </summary>
    int GetInitPoolCnt(string _unitCode) {
        int cnt = 1;
        if (!poolUnitCnt.TryGetValue(_unitCode, out cnt)) {
            cnt = 1;
        }
        return cnt;
    }

    /// <summary>
    /// Air force counts are clamped: 3 or more becomes 2, and anything else, including 0 or
    /// negatives, becomes 1 (5 → 2, 2 → 1). Repeated codes accumulate, so a code seen in two
    /// sources gets the sum. Needs poolUnitCnt, which exists only after CalcPoolUnit has run in
    /// Awake.
    /// </summary>
    public void AddInitPoolCnt(string _unitCode, int _val) {
        if (BasicAttrManager.instance.GetUnitCategory(_unitCode) == ArmyCategory.AIRFORCE) {
            _val = _val > 2 ? 2 : 1;
        }

        if (poolUnitCnt.ContainsKey(_unitCode)) {
            poolUnitCnt[_unitCode] += _val;
        } else {
            poolUnitCnt[_unitCode] = _val;
        }
    }

    int GetPooledCnt(string _unitCode) {
        int cnt = 0;
        if (!pooledCnt.TryGetValue(_unitCode, out cnt)) {
            cnt = 0;
        }
        return cnt;
    }

    void SetPooledCnt(string _unitCode, int _cnt) {
        pooledCnt[_unitCode] = _cnt;
    }

    /// <summary>
    /// Skips when either object is null, for example when the factory returned nothing.
    /// </summary>
    void SetRelattion(GameObject _child) {
        if (_child != null && initUnitRoot != null) {
            _child.transform.parent = initUnitRoot.transform;
        }
    }

    void CalcPoolUnit() {
        poolUnitCnt = new Dictionary<string, int>();

        //忽悠远征军
        foreach (KeyValuePair<string, int> kv in ExpeditionaryUnitManager.Inst.InitUnitNumDic) {
            AddInitPoolCnt(kv.Key, kv.Value);
        }

        // The opponent's country head code, used as a prefix for short unit codes below.
        Country curCountry = GlobalStateKeeper.Instance.OppositeCountry ;
        string head = DataUtil.GetCountryHeadCode( curCountry );

        bool isOnline = GlobalStateKeeper.Instance.IsInState( GlobalState.Online );
        bool onLocalPVP = GlobalStateKeeper.Instance.IsInState( GlobalState.Online_BATTLE_WITH_LOCAL_AI );
        if ( isOnline ) {
            if ( onLocalPVP ) {
                //和local AI对战: 本地保存有AI玩家的数据, 从本地临时读取，直到DS有合适Early Match机制
                Dictionary<string, int>[] armys = new[]{ RobotManager.inst.chosenSoilderCtns, RobotManager.inst.chosenArmorCtns, RobotManager.inst.chosenSupportCtns };
                for ( int n = 0; n < armys.Length; ++n ) {
                    Dictionary<string, int> army = armys[n];
                    if ( army == null ) {
                        continue;
                    }
                    foreach ( KeyValuePair<string, int> kv in army ) {
                        string short_code = kv.Key;
                        int totoal_count = kv.Value;
                        // Codes shorter than three characters are treated as short and get the
                        // head prefix, so "C2" becomes head + "C2"; longer codes are used as they
                        // are.
                        if (short_code.Length < 3) {
                            short_code = head + short_code;
                        }
                        AddInitPoolCnt( short_code, totoal_count );
                    }
                }
            }else{
                //正常联机对战
                VirtualPlayer virtualPlayer = RemotePlayerManager.Inst.RemotePlayer;
                var unitNumLevel = virtualPlayer.UnitNumLevel;
                foreach ( KeyValuePair<string, string> kv in unitNumLevel ) {
                    string short_code = kv.Key;
                    // The value is comma-separated and only its first field, the total count, is
                    // used; int.Parse throws on a non-numeric field. These codes are added without
                    // a head prefix.
                    string[] nums = kv.Value.Split( ',' );
                    int totalNum = int.Parse( nums[ 0 ] );
                    AddInitPoolCnt( short_code, totalNum );
                }
            }
        } else {
            // 当前所处的任务信息，如果为无效任务，则不往下走了
            MissionBriefInfo missionInfo = CityManager.inst.GetCurrentMissionBriefInfo();
            MyDebug.Debug.LogWarning( missionInfo );
            if (missionInfo.IsValid) {
                Dictionary<string, int> units = WaveManager.Inst.GetUnitsWillAppear(  missionInfo.missionID, missionInfo.missionLevel );

                // 缓存池中需要存储单位的个数
                foreach (KeyValuePair<string,int> kv in units) {
                    // Wave codes are always short here, so every one gets the opponent's head
                    // prefix.
                    string short_code = head + kv.Key;
                    int totalNum = kv.Value;
                    AddInitPoolCnt(short_code, totalNum);
                }
            }
        }

        // Each suffix is paired with both the player's and the opponent's head, which adds four
        // codes with one instance each, or adds one to existing entries.
        List<string> heads = new List<string> { Player.Instance.UnitHeadCode, head  };
        string[] suffixs = {
            "E9",       // 气球
            "C2",       // 狙击手，用来攻击气球
        }; 

        foreach (string s in suffixs) {
            foreach (string h in heads) {
                AddInitPoolCnt(h + s, 1);
            }
        }
    }

    /// <summary>
    /// 把所有可能初始化到战场的单位类型搜集起来
    /// </summary>
    /// <returns></returns>
    List<string> CollectAllWillAppearUnits() {
        List<string> units = new List<string>();
        // A snapshot of the keys at call time; codes added later through AddInitPoolCnt are not
        // seen by the running coroutine.
        foreach (string key in poolUnitCnt.Keys) {
            units.Add(key);
        }
        return units;
    }

    void LoadResources() {
        // Cleared before pooling starts; only LoadSecene or _LoadScene sets it back to true.
        isDone = false;

        FragmentManager.instance.PreCreateOriginalPiece(20);
        StartCoroutine( _PoolUnits( CollectAllWillAppearUnits() ) );
        FragmentManager.instance.PreloadUnitBlastResource( "RC1" );
    }

    void AddToList(List<string> _needLoadUnits, string _element) {
        if (!_needLoadUnits.Contains(_element)) {
            _needLoadUnits.Add(_element);
        }
    }

    /// <summary>
    /// totalNeedCnt is summed first so it can serve as the progress denominator. With targets 3 and
    /// 1 it is 4, and after the second instance progress = 0 + 2/4 × 0.8 = 0.4. An empty list skips
    /// both loops, so no division happens, and control goes straight to LoadSecene.
    /// </summary>
    IEnumerator _PoolUnits(List<string> _needLoadUnits) {
        int totalPooled = 0;
        int totalNeedCnt = 0;
        foreach (string unitCode in _needLoadUnits) {
            totalNeedCnt += GetInitPoolCnt(unitCode);
        }

        float oldProgress = progress;

        foreach ( string unitCode in _needLoadUnits ) {
            int needPoolCnt = GetInitPoolCnt( unitCode );
            int pooledCnt = GetPooledCnt( unitCode );

            // Blast resources are preloaded once per code, only while nothing of that code has
            // been pooled yet.
            if ( pooledCnt < 1 ) {
                FragmentManager.instance.PreloadUnitBlastResource( unitCode );
            }

            while ( pooledCnt < needPoolCnt ) {
                // The stored count is raised before the object is created, and the loop condition
                // re-reads it after the yield.
                SetPooledCnt( unitCode, pooledCnt + 1 );

                GameObject newObj = UnitFactory2D.Instance.PreLoadUnitResource( unitCode );
                totalPooled += 1;
                progress = oldProgress + totalPooled / ( float )totalNeedCnt * 0.8f;

                // Creating one object per frame spreads the cost; the new object is parented under
                // initUnitRoot on the following frame.
                yield return null;
                SetRelattion( newObj );

                pooledCnt = GetPooledCnt( unitCode );
            }
        }

        LoadSecene();
    }

    void LoadSecene() {
        BattleUnitsConfig hasBattleUnitsConfig = GameObject.FindObjectOfType(typeof(BattleUnitsConfig)) as BattleUnitsConfig;
        // A BattleUnitsConfig already in the scene means the battle scene is present, so no scene
        // is loaded and loading completes at once.
        if (hasBattleUnitsConfig == null)
        {
            // "g1" stays the scene name when there is no valid current mission.
            string sceneName = "g1";
            MissionBriefInfo missionInfo = CityManager.inst.GetCurrentMissionBriefInfo();
            if (missionInfo.IsValid)
            {
                CityType type = CityManager.inst.CurrentCityType(missionInfo.missionID);
                // Enemy, IronMine and SuperBoss share "SingleMission" and PVP uses "NetMission".
                // Any other city type loads a scene named after the mission ID.
                if (type == CityType.Enemy || type == CityType.IronMine || type == CityType.SuperBoss)
                {
                    sceneName = "SingleMission";
                }
                else if (type == CityType.PVP)
                {
                    sceneName = "NetMission";
                }
                else
                {
                    sceneName = missionInfo.missionID;
                }

            }
            
            StartCoroutine(_LoadScene(sceneName));
        }
        else
        {
            progress = 1;
            isDone = true;
        }

    }

    /// <summary>
    /// Adds the remaining 0.2 of progress. Starting from 0.8, an async progress of 0.5 gives 0.9.
    /// It then waits 0.5 s before reporting 1 and done.
    /// </summary>
    IEnumerator _LoadScene( string _seceneName ) {
        float oldProgress = progress;

        // Additive loading keeps the current scene, so the pooled units under initUnitRoot remain.
        var asyn = Application.LoadLevelAdditiveAsync( _seceneName );
        while ( !asyn.isDone ) {
            progress = oldProgress + asyn.progress * 0.2f;
            yield return null;
        }

        yield return new WaitForSeconds( 0.5f );
        progress = 1;
        isDone = true;

    }
}
