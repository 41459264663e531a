/*
 * Spawns the robot opponent's army from per-unit stock counts. Init fills the normal and support
 * count dictionaries, either from the robot manager's chosen units or, when the other player
 * dropped out mid-fight, from that player's declared units minus those already on the field,
 * released or killed. Init then rolls a level for each unit code and starts two coroutines. Both
 * coroutines wait for the PLAY state: one spawns every normal unit in random groups, and the other
 * drops support units on side-A units and on crowds. The coroutines share the dictionaries and
 * code lists, decrementing counts and removing codes as units are spawned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveControl_Robot : MonoBehaviour
{	
	/// <summary>
	/// Gaps in seconds between spawn groups, each picked uniformly; 2f appears twice, so it comes
	/// up with a chance of 2 in 8.
	/// </summary>
	private float[] createInteval = new float[] {0.5f, 0.5f, 1f, 1f, 0.8f, 2f, 2f, 3f};
	private List<string> normalUnits = new List<string>();
	private List<string> supportUnits = new List<string>();
	
	//key：unitCode, val：unitNum
	private Dictionary<string, int> normalUnitCtns = new Dictionary<string, int>();
	/// <summary>
	/// Short code to remaining support stock; CreateSupport decrements it and the Get*SupportUnit
	/// helpers only return codes whose stock is above zero.
	/// </summary>
	private Dictionary<string, int> supportUnitCtns = new Dictionary<string, int>();

	//key：unitcode，val：unitLevel
	private Dictionary<string, int> unitLevelDic = new Dictionary<string, int>(); 
	
	/// <summary>
	/// Short codes that the two selector helpers may return; CreateSupport later remaps F2 to F1
	/// and F4 to F3 before it looks up the stock.
	/// </summary>
	private List<string> attackSupports = new List<string>() {"F1", "F2", "F3"};
	private List<string> bombSupports = new List<string>() {"F4", "F5", "F6"};
	
	/// <summary>
	/// Compared against squared distance, so units count as crowded within a radius of 100 world
	/// units (the square root of 10000).
	/// </summary>
	private static float crowdRange = 10000f;

	/// <summary>
	/// Set true only on the path that takes units from RobotManager.
	/// </summary>
	private bool debugReward = false;

	/// <summary>
	/// Exposes the live dictionary, which shrinks while CreateAllNormalUnits spawns units.
	/// </summary>
	public Dictionary<string, int> NormalUnitCtns
	{
		get{ return normalUnitCtns; }
	}

	void Awake()
	{
		MyDebug.Debug.Log("WaveControl_Robot Awake");
	}

	/// <summary>
	/// Order matters: counts and code lists must exist before GetLevelList and the coroutines read
	/// them. GetLevelList uses Dictionary.Add, so calling Init a second time throws on duplicate
	/// unit codes.
	/// </summary>
	public void Init()
	{
		if (PhotonNetworkRoomManager.inst.isOtherDisconnectInFighting) {
			GetOtherPlayerUnits ();
		} else {
			debugReward = true;
			GetNormalUnits ();
			GetSupportUnits ();
		}
			
		GetLevelList (WorkshopType.Headquarter);
		GetLevelList (WorkshopType.Armor);
		GetLevelList (WorkshopType.Airforce);

		StartCoroutine (CreateAllNormalUnits ());
		StartCoroutine (CreateSupportUnits ());
	}

	private void GetNormalUnits()
	{
		// Copies the chosen soldier counts, so decrementing during spawning does not change
		// RobotManager's dictionary; the armor counts are then merged into the copy.
		normalUnitCtns = new Dictionary<string, int> (MonoSingleton<RobotManager>.inst.chosenSoilderCtns);
		
		normalUnitCtns.Merge (MonoSingleton<RobotManager>.inst.chosenArmorCtns);
		
		foreach (KeyValuePair<string, int> kp in normalUnitCtns)
		{
			normalUnits.Add(kp.Key);
		}
	}

	private void GetOtherPlayerUnits()
	{
		// Each key carries a one-character prefix that Substring(1) strips, and the first
		// comma-separated field of each value is the unit count.
		Dictionary<string, string> unitNumDic = PhotonNetworkRoomManager.inst.OtherPlayer.UnitNumLevel;
		normalUnitCtns = new Dictionary<string, int> ();

		foreach (KeyValuePair<string, string> kp in unitNumDic)
		{
			string shortCode = kp.Key.Substring(1);
			string[] nums = kp.Value.Split(',');
			int num = int.Parse(nums[0]);
			ArmyCategory category = BasicAttrManager.instance.GetUnitCategory (shortCode);
			// Soldier and armor codes become normal units and every other category becomes
			// support; a repeated short code makes Add throw.
			if (category == ArmyCategory.SOLDIERS || category == ArmyCategory.ARMOR)
			{
				normalUnitCtns.Add(shortCode, num);
			} 
			else
			{
				supportUnitCtns.Add(shortCode, num);
			}
		}

		// Units already on side B are taken over by the robot: their flags are cleared, they are
		// registered for target search and set idle, and each one lowers the remaining stock by
		// one, so with 5 declared and 2 on the field only 3 are spawned.
		foreach (BasicUnit basicUnit in UnitManager2D.Instance.UnitListB) {
			basicUnit.IsONA = false;
			basicUnit.IsOA = false;

			UnitManager2D.Instance.RegisterInSearchQueue(basicUnit);

			if (basicUnit is StateableUnit) {
				StateableUnit sgu = (StateableUnit)basicUnit;
				sgu.StartIdle();
				
				GroundMoveComponent2 gmc2 = basicUnit.transform.GetComponent<GroundMoveComponent2>();
				if( gmc2 != null ){
					gmc2.ToRobot();
				}
			}

			string unitCode = basicUnit.UnitCode.Substring(1);
			if (normalUnitCtns.ContainsKey(unitCode) && normalUnitCtns[unitCode] > 0) {
				normalUnitCtns[unitCode]--;
				if(normalUnitCtns[unitCode] <= 0){
					normalUnitCtns.Remove(unitCode);
				}
			}
		}

		// Support units the other player already released are deducted from the support stock in
		// the same way.
		foreach (string unitCode in UnitManager2D.Instance.ReleasedSupportB) {
			string shortCode = unitCode.Substring (1);
			if (supportUnitCtns.ContainsKey(shortCode) && supportUnitCtns[shortCode] > 0) {
				supportUnitCtns[shortCode]--;
				if(supportUnitCtns[shortCode] <= 0){
					supportUnitCtns.Remove(shortCode);
				}
			}
		}

		// Kills are summed across all levels for a code and subtracted; an entry that reaches
		// exactly 0 stays in the dictionary, but the spawn loop's greater-than-zero check skips
		// it.
		foreach (KeyValuePair<string, Dictionary<int, int>> kp in PlayerCommander2D.Instance.KilledLevelNumDic) {
			string unitCode = kp.Key.Substring(1);
			MyDebug.Debug.Log(unitCode);
			int killedNum = 0;
			foreach (KeyValuePair<int, int> kp2 in kp.Value) {
				killedNum += kp2.Value;
			}
			if (normalUnitCtns.ContainsKey(unitCode)) {
				normalUnitCtns[unitCode] -= killedNum;
				if(normalUnitCtns[unitCode] < 0) {
					normalUnitCtns.Remove(unitCode);
				}
			}
		}

		// Both code lists are filled from the remaining counts on this path.
		foreach (KeyValuePair<string, int> kp in normalUnitCtns)
		{
			normalUnits.Add(kp.Key);
		}

		foreach (KeyValuePair<string, int> kp in supportUnitCtns)
		{
			supportUnits.Add(kp.Key);
		}
		
	}

	private void GetSupportUnits()
	{
		supportUnitCtns = new Dictionary<string, int> (MonoSingleton<RobotManager>.inst.chosenSupportCtns);
		
		foreach (KeyValuePair<string, int> kp in supportUnitCtns)
		{
			supportUnits.Add(kp.Key);
		}
	}

	private void GetLevelList(WorkshopType workshopType)
	{
		// The limit list is chosen by the robot's headquarter level, but the random level spread
		// depends on Headquarter.Inst.Level.
		int hqLevel = MonoSingleton<RobotManager>.inst.robotHeadQuarterLevel;
		List<UnitLevelLimitCond> ulLimitList = BasicAttrManager.instance.GetUnitLevelLimitCondList (workshopType, hqLevel);
		foreach (UnitLevelLimitCond ulLimit in ulLimitList) {
			int unitLevel = 1;
			if(Headquarter.Inst.Level == 10)
			{
				// The integer Random.Range excludes its upper bound, so this subtracts 1 to 4;
				// with a max level of 12 the result is 8 to 11, never below 1.
				unitLevel = Mathf.Max(ulLimit.unitMaxLevel - UnityEngine.Random.Range(1, 5), 1);
			}
			else if(Headquarter.Inst.Level == 11)
			{
				// Subtracts 0 to 3, so a level-11 headquarter can give units their full max level.
				unitLevel = Mathf.Max(ulLimit.unitMaxLevel - UnityEngine.Random.Range(0, 4), 1);
			}
			else
			{
				// Subtracts 2 to 5 for any other headquarter level.
				unitLevel = Mathf.Max(ulLimit.unitMaxLevel - UnityEngine.Random.Range(2, 6), 1);
			}
			
			// Add throws if two workshop lists share a short code.
			unitLevelDic.Add(ulLimit.unitShortCode, unitLevel);
		}
	}

	private IEnumerator CreateAllNormalUnits()
	{
		MyDebug.Debug.Log("CreateAllNormalUnits<<<<");
		// Polls once per frame until the game enters PLAY.
		while (!GlobalStateKeeper.Instance.IsInState(GameState.PLAY))
		{
			yield return null;
		}

		MyDebug.Debug.Log("isGameStart<<<<");

		// Gives a 4-second pause before the first robot unit appears.
		yield return new WaitForSeconds(4);

		while (normalUnits.Count > 0)
		{
			// The group delay is rolled before the group spawns and is applied after it.
			float delay = createInteval[UnityEngine.Random.Range(0, createInteval.Length)];
			
			int index = UnityEngine.Random.Range(0, normalUnits.Count);
			
			string unitCode = normalUnits[index];
			// Spawns the whole remaining stock of one code 0.4 s apart; a count of 3 spawns units
			// at t, t+0.4 and t+0.8 before the group delay starts.
			while (normalUnitCtns.ContainsKey(unitCode) && normalUnitCtns[unitCode] > 0) 
			{
				CreateNormal(unitCode);
				normalUnitCtns[unitCode]--;
				if(normalUnitCtns[unitCode] <= 0)
				{
					normalUnits.Remove(unitCode);
				}
				yield return new WaitForSeconds(0.4f);
			}
			// Also drops codes whose stock was already zero, such as entries left at 0 after
			// kills, so the outer loop always ends.
			normalUnits.Remove(unitCode);

			yield return new WaitForSeconds(delay);
		}
			
	}

	private void CreateNormal(string unitCode)
	{
		// The opposite country's head code is prepended to the short code to form the full unit
		// code.
		string countryCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.OppositeCountry);
		// Throws KeyNotFoundException if GetLevelList gave no level for this code; CreateSupport
		// defaults to level 1 instead.
		int unitLevel = unitLevelDic[unitCode];
		Transform ts = BornPointMgr.Instance.GetOriBornPoint(false);
		Vector3 bornPos = ts.position;
		ArmyBuilder.Inst.CreateNormal (false, countryCode + unitCode, unitLevel, bornPos, InitPointType.Random);
	}

	/// <summary>
	/// Null or empty codes are ignored.
	/// </summary>
	private void CreateSupport(string unitCode, Vector3 targetPos)
	{
		if(unitCode == null || unitCode == string.Empty)
		{
			return;
		}
		// The remap happens before the stock lookup, so a request for F2 consumes F1 stock; if the
		// remapped code has no stock, nothing spawns.
		if (unitCode.Contains("F2"))
		{
			unitCode = unitCode.Replace("F2", "F1");
		}
		if(unitCode.Contains("F4"))
		{
			unitCode = unitCode.Replace("F4", "F3");
		}
		if (supportUnitCtns.ContainsKey(unitCode) && supportUnitCtns[unitCode] > 0)
		{
			string countryCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.OppositeCountry);
			int unitLevel = 1;
			if(unitLevelDic.ContainsKey(unitCode))
			{
				unitLevel = unitLevelDic[unitCode];
			}

			MyDebug.Debug.Log(unitCode);

			ArmyBuilder.Inst.CreateSupport (false, countryCode + unitCode, unitLevel, targetPos);

			supportUnitCtns[unitCode]--;
			// Removing an exhausted code is what eventually ends the CreateSupportUnits loop.
			if(supportUnitCtns[unitCode] <= 0 && supportUnits.Contains(unitCode))
			{
				supportUnits.Remove(unitCode);
			}
		}
	}

	private IEnumerator CreateSupportUnits()
	{
		while (!GlobalStateKeeper.Instance.IsInState(GameState.PLAY))
		{
			yield return null;
		}
		
		// Each pass scans side-A units, then tries one crowd bombing, then waits 20 s.
		while (supportUnits.Count > 0)
		{
			List<BasicUnit> unitList = UnitManager2D.Instance.UnitListA;
			Vector3 targetPos = Vector3.zero;
			string supportUnit = null;

			foreach (BasicUnit unit in unitList) {
				if(!(unit is MovableUnit))
				{
					continue;
				}
				targetPos = unit.transform.position;

				supportUnit = null;
				// The checks run in order with independent rolls: E3 gives an attack support 60%
				// of the time, S1 a bomb 60%, H1 a bomb 40% and E2 an attack 40%; a failed roll
				// falls through to the later tests.
				if(unit.UnitCode.Contains ("E3") && UnityEngine.Random.value < 0.6f)
				{
					supportUnit = GetAttackSupportUnit ();
				}
				else if(unit.UnitCode.Contains ("S1") && UnityEngine.Random.value < 0.6f)
				{
					supportUnit = GetBombSupportUnit ();
				}
				else if(unit.UnitCode.Contains ("H1") && UnityEngine.Random.value < 0.4f)
				{
					supportUnit = GetBombSupportUnit ();
				}
				else if(unit.UnitCode.Contains ("E2") && UnityEngine.Random.value < 0.4f)
				{
					supportUnit = GetAttackSupportUnit ();
				}

				if(supportUnit != null)
				{
					CreateSupport (supportUnit, targetPos);
					// Waits 1 to 2 seconds after each drop, so one pass can take several seconds.
					yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
				}
			}

			//寻找密集目标，发送轰炸机
			supportUnit = GetBombSupportUnit ();
			// FindCrowd is evaluated only when a bomb support is still in stock, because of the
			// short-circuit &&.
			if (supportUnit != null && FindCrowd (ref targetPos))
			{
				CreateSupport (supportUnit, targetPos);
			}

			yield return new WaitForSeconds(20f);
		}
	}

	/// <summary>
	/// Returns the first movable side-A unit that has at least two other movable units within
	/// crowdRange. For units at (0,0), (50,0) and (0,80), the squared distances from the first are
	/// 2500 and 6400, both under 10000, so the result is (0,0). The check costs O(n²).
	/// </summary>
	private bool FindCrowd(ref Vector3 targetPosition)
	{
		List<BasicUnit> unitList = UnitManager2D.Instance.UnitListA;
		int unitCount = unitList.Count;

		for(int i = 0; i < unitCount; ++i)
		{
			BasicUnit unit = unitList[i];
			if(!(unit is MovableUnit))
			{
				continue;
			}

			int temp = 0;
			for(int j = 0; j < unitCount; ++j)
			{
				BasicUnit otherUnit = unitList[j];
				if(!(otherUnit is MovableUnit) || unit == otherUnit)
				{
					continue;
				}
				
				//判断相连2单位距离
				Vector3 distance = otherUnit.transform.position - unit.transform.position;
				// Depth is ignored, so only the x-y plane distance counts.
				distance.z = 0f;
				
				float sqrDistance = Vector3.SqrMagnitude(distance);

				if(crowdRange > sqrDistance)
				{
					temp++;
				}
			}
		
			if(temp >= 2)
			{
				targetPosition = unit.transform.position;
				return true;
			}

		}
		
		// On failure the ref position is reset to zero, overwriting whatever the caller passed in.
		targetPosition = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Returns the first stocked attack code in the dictionary's enumeration order, or null; the
	/// bomb helper below works the same way for bomb codes.
	/// </summary>
	private string GetAttackSupportUnit()
	{
		foreach (KeyValuePair<string, int> kp in supportUnitCtns) {
			if(kp.Value > 0 && attackSupports.Contains(kp.Key))
			{
				return kp.Key;
			}
		}

		return null;
	}
	
	private string GetBombSupportUnit()
	{
		foreach (KeyValuePair<string, int> kp in supportUnitCtns) {
			if(kp.Value > 0 && bombSupports.Contains(kp.Key))
			{
				return kp.Key;
			}
		}
	
		return null;
	
	}



}
