/*
 * Marks one side's spawn point. In Awake it moves to the world boundary for certain city types,
 * then registers with BornPointMgr as both the original and the camp spawn point. Start adds a
 * tall trigger collider and, outside the master guide state, builds the side's fort a frame later.
 * Once the wave count state is active, it checks each real-time second whether any ground unit has
 * passed this side's finish line and ends the match as a win or loss depending on which side
 * crossed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary> The born point.</summary>
public class BornPoint : MonoBehaviour
{
    /// <summary>
    /// Detect interval.
    /// </summary>
    private const float DETECT_INTERVAL = 1f;
    /// <summary>
    /// The battle site.
    /// </summary>
    public BattleSite battleSite;

    /// <summary>
    /// The last detec.
    /// </summary>
    private float lastDetecedTime;

    /// <summary>
    /// The fort.
    /// </summary>
    private GameObject fortObj;
    /// <summary>
    /// Raises the awake event.
    /// </summary>
    private void Awake()
    {
        //如果是敌方关卡，开局出生点pos.x调整到世界边界
        MissionBriefInfo config = null;
        // A BattleUnitsConfig must exist in the scene; its mission id decides the city type below.
        BattleUnitsConfig data = (BattleUnitsConfig)FindObjectOfType(typeof(BattleUnitsConfig));
        config = new MissionBriefInfo();
        config.missionID = data.missionId;
        config.missionLevel = data.missionLevel;

        // For these four city types, the point is pushed out to the terrain boundary on its own
        // side.
        if (MonoSingleton<CityManager>.inst.CurrentCityType(config.missionID) == CityType.Enemy
            || MonoSingleton<CityManager>.inst.CurrentCityType(config.missionID) == CityType.IronMine
            || MonoSingleton<CityManager>.inst.CurrentCityType(config.missionID) == CityType.PVP
            || MonoSingleton<CityManager>.inst.CurrentCityType(config.missionID) == CityType.SuperBoss)
        {
            Vector3 pos = transform.position;
            if (battleSite == BattleSite.Left)
                pos.x = MonoSingleton<TerrainManager>.inst.LeftBoundary;
            else
                pos.x = MonoSingleton<TerrainManager>.inst.RightBoundary;
            transform.position = pos;
        }

        // Registration follows the move, so the manager stores the adjusted position; aircraft
        // read the original point to place their exit.
        BornPointMgr.Instance.ResetOriBornPoint(battleSite, transform);
        BornPointMgr.Instance.ResetCampBornPoint(battleSite, transform);
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        BoxCollider boxCollider= this.gameObject.AddComponent<BoxCollider>();
        // The trigger is 10 wide, 1000 tall and 100 deep around the point.
        boxCollider.size = new Vector3(10, 1000, 100);
        boxCollider.isTrigger = true;
        // Real time since startup is used, so detection timing ignores Time.timeScale.
        lastDetecedTime = Time.realtimeSinceStartup;
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.GS_MASTER_GUIDE))
        {
            StartCoroutine(_BuildBaseCamp());
        }
    }

    /// <summary>
    /// 建立基地启动协程
    /// </summary>
    /// <returns></returns>
    private IEnumerator _BuildBaseCamp()
    {
        // Waits one frame before reading battle state from BattleManager.
        yield return null;

        // 获取player阵营
        BattleSite playerSite = BattleManager.Inst.GetBattleSite(true);
        // True when this point is on the player's side, which picks the player's or the opposite
        // country for the fort.
        bool isA = (playerSite == battleSite);
        // Get buildPos
        Country country = isA ? GlobalStateKeeper.Instance.PlayerCountry : GlobalStateKeeper.Instance.OppositeCountry;
        Vector3 buildPos = transform.position;
        // Only x comes from the road's base camp points; the height is then adjusted by
        // DataUtil.GetSuitablePos.
        buildPos.x = battleSite == BattleSite.Left ? RoadManager.LeftBCPoint : RoadManager.RightBCPoint;
        buildPos = DataUtil.GetSuitablePos(buildPos);
        
        // build base camp;
        fortObj = Instantiate(Resources.Load("Army2D/Construction/Fort"), buildPos, Quaternion.identity) as GameObject;
        Fort fort = fortObj.GetComponent<Fort>();
        fort.Init(isA, country, battleSite);
        fortObj.name = "Fort_" + battleSite;
    }
    
    /// <summary>
    /// Raises the draw gizmos event.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position, 25);
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // No finish-line checks happen until the wave count state is active.
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.BeginWaveCount))
        {
            return;
        }
        if (Time.realtimeSinceStartup - lastDetecedTime > DETECT_INTERVAL)
        {
            lastDetecedTime = Time.realtimeSinceStartup;
            Detect();
        }
    }

    /// <summary>
    /// Detect this instance.
    /// </summary>
    private void Detect()
    {
        // Both sides' lists are checked; CheckWhenOutBound keeps only the units that belong to the
        // other side.
        DetectUnits(UnitManager2D.Instance.UnitListA);
        DetectUnits(UnitManager2D.Instance.UnitListB);
    }

    /// <summary>
    /// Detects the units.
    /// </summary>
    /// <param name='unitList'>
    /// Unit list.
    /// </param>
    private void DetectUnits(List<BasicUnit> unitList)
    {
        GroundMovableUnit mu;
        for (int i = 0; i < unitList.Count; i++)
        {
            BasicUnit tempBU = unitList[i];
            if (tempBU == null)
                continue;
            if (!(tempBU is GroundMovableUnit))
                continue;
            mu = (GroundMovableUnit)tempBU;
            // Armour has to get 50 units further in; with LeftFinish at -1000 it must pass -950.
            float leftX = RoadManager.LeftFinish;
            float rightX = RoadManager.RightFinish;
            if (mu.Category == ArmyCategory.ARMOR)
            {
                leftX += 50;
                rightX -= 50;
            }
            // The left point watches for units past the left finish, and the right point for units
            // past the right finish.
            if (battleSite == BattleSite.Left)
            {
                if (mu.transform.position.x < leftX)
                {
                    CheckWhenOutBound(tempBU);
                }
            }
            else
            {
                if (mu.transform.position.x > rightX)
                {
                    CheckWhenOutBound(tempBU);
                }
            }
        }
    }

	/// <returns><c>true</c>, if when out bound was checked, <c>false</c> otherwise.</returns>
	/// <param name="_unit">Unit.</param>
	private bool CheckWhenOutBound(BasicUnit _unit)
	{
		bool isCanQuit = false;
		// Only a unit whose own side is not this point's side ends the match: a side A unit gives
		// a win, any other a loss, each requested with a 3.0 argument.
		if(battleSite != BattleManager.Inst.GetBattleSite(_unit.IsA))
		{
			if(_unit.IsA)
			{
				Win();
			}
			else
			{
				Lost();
			}
		}
		return isCanQuit;
	}
	
	/// <summary>胜利.</summary>
	private void Win()
	{
        FightingManager.Inst.GameWin(3.0f);
	}

	/// <summary>失败.</summary>
	private void Lost()
	{
        FightingManager.Inst.GameLost(3.0f);
    }
}
