/*
 * Drives enemy wave spawning for one mission. Start resolves the mission id and level, loads wave
 * 1 from WaveManager, waits for a global game state, then schedules SpawnWave. Each SpawnWave
 * spawns that wave's units one by one and chains the next wave with its own delay until maxWave.
 * Air units that find no target are queued as "code@level" strings and retried by a repeating
 * CheckWaitSupport. A game-end message destroys the component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 专门用于额外关卡的波数控制脚本。
public class WaveControl_ExtraStory : MonoBehaviour
{
    private string missionID;
    private int curWave;
    private int maxWave;
    private WaveData curWaveData;
    private string unitHeadCode;
    /// <summary>
    /// Starts at 1; Start overwrites it from the mission brief or from the scene's
    /// BattleUnitsConfig.
    /// </summary>
    private int missionLevel=1;

    /// <summary>
    /// Pending air units stored as "unitCode@level". CheckWaitSupport takes one per call, so with
    /// three entries each one is retried about every 30 seconds.
    /// </summary>
    private Queue<string> waitSupportQueue = new Queue<string>();

    /// <summary>
    /// Seconds between CheckWaitSupport calls.
    /// </summary>
    private static int checkNoTargetSupportRepeatRate = 10;

    void Awake()
    {
        Messenger.AddListener("GameEndEvent", new Callback(OnGameEnd));
    }

    void OnDestroy()
    {
        // Removing with a new Callback works because delegates compare equal by target and method.
        Messenger.RemoveListener("GameEndEvent", new Callback(OnGameEnd));
    }

    IEnumerator Start()
    {
        MissionBriefInfo briefInfo = CityManager.inst.GetCurrentMissionBriefInfo();
        if (briefInfo.IsValid)
        {
	        missionID = briefInfo.missionID;
	        missionLevel = briefInfo.missionLevel;
        }
        else
        {
            // Fallback path: the loaded scene name becomes the mission id, and the level comes
            // from a BattleUnitsConfig in the scene or defaults to 1.
            missionID= Application.loadedLevelName;
            BattleUnitsConfig buc = FindObjectOfType(typeof(BattleUnitsConfig)) as BattleUnitsConfig;
            if(buc != null)
            {
                missionLevel = buc.missionLevel;
            }
            else
            {
                missionLevel = 1;
            }
            MyDebug.Debug.LogError("CityManager.inst.currentMissionId is invalid");
        }
        curWave = 1;
        // Zero when the mission has no config. Then only wave 1 is ever loaded, and no next wave
        // is scheduled after it.
        maxWave = WaveManager.Inst.GetMaxWave(missionID, missionLevel);
        unitHeadCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.OppositeCountry);

        UpdateWaveData();

        // Polls once per frame until global state 32 holds, so no wave timer starts before then.
        while(!GlobalStateKeeper.Instance.IsInState(32))
        {
            yield return null;
        }
        if(!curWaveData.IsEmpty)
        {
            // The first wave spawns waveTime seconds after this point. Support retries begin at
            // the same moment and repeat every 10 seconds.
            Invoke("SpawnWave", curWaveData.waveTime);
       	    InvokeRepeating("CheckWaitSupport", (float)curWaveData.waveTime, checkNoTargetSupportRepeatRate);
        }
        // Runs before any wave has spawned, so the queue is empty when the timers start.
        waitSupportQueue.Clear();
    }

    void UpdateWaveData()
    {
        curWaveData = WaveManager.Inst.GetWaveData(missionID, missionLevel, curWave);
    }

    void SpawnWave()
    {
        StartCoroutine(_SpawnWave());
    }

    IEnumerator _SpawnWave()
    {
        // wave_xxx配置表中unit_code不含国家前缀，故加上。
        foreach(WaveNode it in curWaveData.waveNodeList)
        {
            // Both replacements act on the whole prefixed code, so every "F2" becomes "F1" and
            // every "F4" becomes "F3", wherever they appear.
            string unitCode = unitHeadCode + it.unitShortCode;
            if(unitCode.Contains("F2"))
            {
                unitCode = unitCode.Replace("F2", "F1");
            }
            if(unitCode.Contains("F4"))
            {
                unitCode = unitCode.Replace("F4", "F3");
            }
            int level = it.unitLevel;
            // Air force units take the support path, which needs a target point. Every other
            // category spawns at a born point.
            ArmyCategory category = BasicAttrManager.instance.GetUnitCategory(unitCode);
            if(category == ArmyCategory.AIRFORCE)
            {
                CreateSupport(unitCode, level);
            }
            else
            {
                CreateNormal(unitCode, level);
            }
            // Also waits after the last unit, so a wave of 4 units takes about 2 to 4 seconds to
            // finish.
            yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        }

        // The next wave's waveTime counts from the end of this loop. An empty next wave ends the
        // chain, so any later waves are never reached.
        curWave++;
        if (curWave <= maxWave)
        {
            UpdateWaveData();
            if(!curWaveData.IsEmpty)
            {
                Invoke("SpawnWave", curWaveData.waveTime);
            }
        }
        else
        {
            MyDebug.Debug.LogWarning("last wave");
        }
    }

	protected  void CreateNormal(string _unitCode, int _level)
    {
        // Catching here logs a failed unit and lets the spawning loop carry on with the rest of
        // the wave.
        try
        {
            Vector3 pos = BornPointMgr.Instance.GetCreateNormalPoint(false, false, _unitCode);
            ArmyBuilder.Inst.CreateNormal(false, _unitCode, _level, pos, InitPointType.Origin);
        }

        catch
        {
            MyDebug.Debug.LogError("Create normal army failed!");
        }
    }

    private void CreateSupport(string _unitCode, int _level)
    {
	    Vector3 tarPos = Vector3.zero;
	    // tarPos is meaningful only when hasTarTower is true.
	    bool hasTarTower = UnitManager2D.Instance.GetSuportTarPoint(_unitCode, out tarPos);

	    if(hasTarTower)
	    {
            StartCoroutine(_LateCreate(0, _unitCode, _level, tarPos));
	    }
	    else
	    {
            // Joined with "@" so CheckWaitSupport can split it back into code and level.
            string inQueue = _unitCode + "@" + _level;
            waitSupportQueue.Enqueue(inQueue);
	    }
    }
		
	private IEnumerator _LateCreate(float _waitTime, string _unitCode, 
		int _unitLevel, Vector3 _tarPos)
	{
		yield return new WaitForSeconds(_waitTime);
		
        ArmyBuilder.Inst.CreateSupport(false, _unitCode, _unitLevel, _tarPos);
	}

    private void CheckWaitSupport()
    {
        if(waitSupportQueue.Count > 0)
        {
            string outQueue = waitSupportQueue.Dequeue();
            string[] unitInfo = outQueue.Split('@');
            string unitCode = unitInfo[0];
            int level = int.Parse(unitInfo[1]);
            // A unit that still finds no target is enqueued again at the back, so entries rotate
            // instead of blocking the queue.
            CreateSupport(unitCode, level);
        }
    }

    private void OnGameEnd()
    {
        // Removes only this component, not the GameObject; OnDestroy then unregisters the
        // listener.
        Destroy(this);
    }
}
