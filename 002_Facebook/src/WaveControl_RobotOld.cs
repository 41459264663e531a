/*
 * Runs single-player robot waves from a table of nine slots: six normal slots and three support
 * slots. Init stores the command level, country and mode; LoadData then builds the slot table from
 * the unlocked units and per-mode JSON resources, and fills each slot's wait time and weight for
 * all three modes. SwitchRobotMode rolls the two wave intervals, and StartWave schedules
 * CreateNormal and CreateSupport through Invoke. Each of these reschedules itself, and on every
 * wave it picks slots by weighted random among those whose wait time has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One slot's unit: probability and waitTime are indexed by (int)RobotType, so each mode's integer
/// value must be below 3.
/// </summary>
[System.Serializable]
public class RobotBuildData
{
	public string unitCode;
	public int level;
	public int pos;
	public int[] probability = new int[3];
	public int[] waitTime = new int[3];

	public override string ToString()
	{
		return string.Format("[RobotBuildData]unitCode :" + unitCode + "level : " + level
		                     + "  probability:"+ string.Join(",", System.Array.ConvertAll(probability, x => x.ToString()))
		                     + "  waitTime:"+ string.Join(",", System.Array.ConvertAll(waitTime, x => x.ToString())));
	}
}

//真对单机玩家的AI波次
public class WaveControl_RobotOld : MonoBehaviour
{
	//当前机器人
	private int		cmdLevel;
	/// <summary>
	/// Its head code is prepended to every short code in the slot table.
	/// </summary>
	private Country	aiCountry;
	
	/// <summary>
	/// Supplies the per-wave amount, the base intervals time and supportTime, and the base
	/// unitLevel.
	/// </summary>
	private RCBasicData	robotCmdData;
	private RobotType	
		curRobotMode = RobotType.normal;
	
	/// <summary>
	/// Wave intervals in whole seconds, re-rolled by SwitchRobotMode.
	/// </summary>
	private	int	
		createNormalInterval,
		createSupportInterval;
	/// <summary>
	/// Time, truncated to seconds, when each slot was last picked; the arrays are parallel to
	/// normalList and supportList and are sized at the end of _LoadUnitsData, starting at 0.
	/// </summary>
	private	int[]	
		lastCreateNormalTime,
		lastCreateSupportTime;
	[SerializeField]
	private	List<RobotBuildData>	
		normalList = new List<RobotBuildData>();
	[SerializeField]
	private	List<RobotBuildData>	
		supportList = new List<RobotBuildData>();
	
	/// <summary>
	/// Per mode: [0] and [1] bound the normal-interval addition, and [2] and [3] bound the
	/// support-interval addition, all read from the mode's resource file.
	/// </summary>
	private	int[]	
		normal_timeAdd = new int[4], 
		defense_timeAdd = new int[4],
		attack_timeAdd = new int[4];
	
	/// <summary>
	/// LoadData must run before SwitchRobotMode, because the interval roll reads robotCmdData and
	/// the timeAdd arrays.
	/// </summary>
	public void Init(RobotType _mode ,int _cmdLevel, Country _country)
	{
		this.cmdLevel = _cmdLevel;
		this.aiCountry = _country;
		this.curRobotMode = _mode;
		
		this.LoadData();
		
		this.SwitchRobotMode(this.curRobotMode);
		this.StartWave();
	}
	
	void OnDestroy()
	{
		this.normalList.Clear();
		this.supportList.Clear();
		
		this.normalList = null;
		this.supportList = null;
	}
	
	private	void StartWave()
	{
		// Invoke calls by method name, so renaming CreateNormal or CreateSupport silently stops
		// the waves.
		Invoke("CreateNormal", createNormalInterval);
		Invoke("CreateSupport", createSupportInterval);
	}
	
	private	void CreateNormal()
	{
		try
		{
			// Spawns amount units per wave, each from a separately chosen slot.
			for (int i = 0; i < robotCmdData.amount; i++)
			{
				RobotBuildData buildData = GetBuildNormal(this.curRobotMode);
				if(buildData == null){continue;}
				
				string	unitCode = buildData.unitCode;
				int		lv = buildData.level;
				
				Transform ts = BornPointMgr.Instance.GetOriBornPoint(false);
				Vector3	bornPos = ts.position;
								
				ArmyBuilder.Inst.CreateNormal(false, unitCode, lv, bornPos, InitPointType.Random);
			}
			// Rescheduling happens both here and in the catch block, so one failing wave does not
			// stop later waves.
			Invoke("CreateNormal", createNormalInterval);
		}
		catch
		{
			Invoke("CreateNormal", createNormalInterval);
		}
	}
	
	private	void CreateSupport()
	{
		bool isnonew = false;
		
		// With an empty side-A pool, nothing is spawned and the next attempt comes in 10 s.
		if (UnitManager2D.Instance.ObjectPoolA.Count < 1)
		{
			isnonew = false;
		}
		else
		{
			try
			{
				for (int i = 0; i < this.robotCmdData.amount; i++)
				{
					RobotBuildData buildData = GetBuildSupport(this.curRobotMode);
					if (buildData != null)
					{
						string unitCode = buildData.unitCode;
						int lv = buildData.level;
						Vector3	targetPos = Vector3.zero;
						// This is the chance of aiming at GetSuportTarPoint rather than the
						// player's front: attack mode always aims at the front, defense mode never
						// does, and normal mode splits 50/50.
						int percentage = 50;
						switch (this.curRobotMode)
						{
							case RobotType.attack:
								percentage = 0;
								break;
							case RobotType.defense:
								percentage = 100;
								break;
							case RobotType.normal:
								percentage = 50;
								break;
						}
						
						bool flag = false;
						if (Random.Range(0, 100) < percentage)
						{
							flag = UnitManager2D.Instance.GetSuportTarPoint(unitCode, out targetPos);
						}
						else
						{
							flag = UnitManager2D.Instance.GetPlayerFrontPoint(unitCode, out targetPos);
						}
						
						if (flag)
						{
							ArmyBuilder.Inst.CreateSupport(false, unitCode, lv, targetPos);
							isnonew = true;
						}
					}
				}
			}
			catch
			{
				MyDebug.Debug.Log("Create support error!");
			}
		}
		// A wave that produced no support retries after 10 s instead of the normal interval.
		if (isnonew)
			Invoke("CreateSupport", createSupportInterval);
		else
			Invoke("CreateSupport", 10.0f);
	}
	
	//获取可以创建的normal id
	private	RobotBuildData GetBuildNormal(RobotType _robotType)
	{
		// The mode's integer value selects which entry of each slot's waitTime and probability
		// arrays is used.
		int index = (int)_robotType;
		
		int count = this.normalList.Count;
		int retId = 0;
		
		if (count <= 0)
		{
			return null;
		}
		
		//check
		float nowTime = Time.time;
		int[] probs = new int[count];
		int total = 0;
		// Builds cumulative weights over ready slots only. Slots 10 (ready), 5 (waiting) and 30
		// (ready) give probs [10, 0, 40] and a total of 40; a roll of 0–9 picks slot 0 and 10–39
		// picks slot 2.
		for (int i = 0; i < count; i++)
		{
			if ((nowTime - this.lastCreateNormalTime[i]) >= this.normalList[i].waitTime[index])
			{
				total += this.normalList[i].probability[index];
				probs[i] = total;
			}
			else
			{
				probs[i] = 0;
			}
		}
		
		// If no slot is ready or every ready slot has weight 0, the slot with the smallest
		// remaining wait is forced, and the first index wins ties.
		if(total == 0)
		{
			int	minDelay = int.MaxValue;
			for (int i = 0; i < count; i++)
			{
				int tempDelay = this.normalList[i].waitTime[index] - ((int)nowTime - this.lastCreateNormalTime[i]);
				if (tempDelay < minDelay)
				{
					minDelay = tempDelay;
					retId = i;
				}
			}
			this.lastCreateNormalTime[retId] = (int)nowTime;
		}
		else
		{
			// Integer Random.Range excludes total, so the roll always lands inside one cumulative
			// band.
			int value = Random.Range(0, total);
			for (int i = 0; i < count; i++)
			{
				if (value < probs[i])
				{
					retId = i;
					this.lastCreateNormalTime[i] = (int)nowTime;
					break;
				}
			}
		}
		
		return this.normalList[retId];
	}
	
	/// <summary>
	/// Same weighted selection as GetBuildNormal, applied to supportList and lastCreateSupportTime.
	/// </summary>
	private	RobotBuildData GetBuildSupport(RobotType _robotType)
	{
		int index = (int)_robotType;
		
		int count = this.supportList.Count;
		int retId = 0;
		
		if (count <= 0)
		{
			return null;
		}
		
		//check
		float nowTime = Time.time;
		int[] probs = new int[count];
		int total = 0;
		for (int i = 0; i < count; i++)
		{
			if ((nowTime - this.lastCreateSupportTime[i]) >= this.supportList[i].waitTime[index])
			{
				total += this.supportList[i].probability[index];
				probs[i] = total;
			}
			else
			{
				probs[i] = 0;
			}
		}
		
		if(total == 0)
		{
			int	minDelay = int.MaxValue;
			for (int i = 0; i < count; i++)
			{
				int tempDelay = this.supportList[i].waitTime[index] - ((int)nowTime - this.lastCreateSupportTime[i]);
				if (tempDelay < minDelay)
				{
					minDelay = tempDelay;
					retId = i;
				}
			}
			this.lastCreateSupportTime[retId] = (int)nowTime;
		}
		else
		{
			int value = Random.Range(0, total);
			for (int i = 0; i < count; i++)
			{
				if (value < probs[i])
				{
					retId = i;
					lastCreateSupportTime[i] = (int)nowTime;
					break;
				}
			}
		}
		
		return this.supportList[retId];
	}
	
	/// <summary>
	/// Changes only the mode and the intervals; already queued Invoke calls keep their old delay.
	/// </summary>
	public	void	SwitchRobotMode(RobotType _robotType)
	{
		this.curRobotMode = _robotType;
		
		int[] timeAdd = null;
		
		switch (_robotType)
		{
			case RobotType.normal:
				timeAdd = this.normal_timeAdd;
				break;
			case RobotType.defense:
				timeAdd = this.defense_timeAdd;
				break;
			case RobotType.attack:
				timeAdd = this.attack_timeAdd;
				break;
			default:
				timeAdd = this.normal_timeAdd;
				break;
		}
		
		//更新当前AI波次间隔,读原始波次时间数据（from robotCmdData）
		this.createNormalInterval = this.robotCmdData.time + 
				Random.Range(timeAdd[0],
					timeAdd[1]);
		// Integer Random.Range excludes the upper bound: with supportTime 30 and timeAdd [2]=2,
		// [3]=5, the interval is 32 to 34. A mode without its own case falls back to the normal
		// ranges.
		this.createSupportInterval = this.robotCmdData.supportTime + 
				Random.Range(timeAdd[2],
					timeAdd[3]);
	}
	
	/// <summary>
	/// The slot table comes from the current mode's file, but position data is loaded for all three
	/// modes so that SwitchRobotMode can use any of them later; _LoadUnitsData must run first
	/// because _LoadPosData iterates the lists it fills.
	/// </summary>
	private	void LoadData()
	{
		this.robotCmdData = RobotDataManager.Inst.GetRCBasicData(this.cmdLevel);
		this._LoadUnitsData(this.curRobotMode);
		
		this._LoadPosData(RobotType.attack);
		this._LoadPosData(RobotType.defense);
		this._LoadPosData(RobotType.normal);
	}
	
	private	void _LoadPosData(RobotType _robotType)
	{
		int[] timeAdd = null;
		string postDataFileName = null;
		switch (_robotType)
		{
			case RobotType.normal:
				postDataFileName = "RobotArgsNormal";
				timeAdd = this.normal_timeAdd;
				break;
			case RobotType.defense:
				postDataFileName = "RobotArgsDefense";
				timeAdd = this.defense_timeAdd;
				break;
			case RobotType.attack:
				postDataFileName = "RobotArgsAttack";
				timeAdd = this.attack_timeAdd;
				break;
			default:
				postDataFileName = "RobotArgsNormal";
				timeAdd = this.normal_timeAdd;
				break;
		}
		
		// Each key maps to a string value, for example a "min,max" pair; a missing key makes the
		// cast yield null and the Split call throw.
		string recStr = Util.GetRecourceText(postDataFileName);
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode(recStr);
		string[] arr = null;
		string strval = null;
		
		arr = ((string)ht["normalTimeAdd"]).Split(',');
		timeAdd[0] = int.Parse(arr[0]);
		timeAdd[1] = int.Parse(arr[1]);
		arr = ((string)ht["supportTimeAdd"]).Split(',');
		timeAdd[2] = int.Parse(arr[0]);
		timeAdd[3] = int.Parse(arr[1]);

		//normal
		int index = (int)_robotType;
		foreach (RobotBuildData data in normalList)
		{
			// Keys are 1-based, so slot pos 0 reads "wait_pos1" and "prob_pos1".
			strval = (string)ht["wait_pos" + (data.pos + 1)];
			data.waitTime[index] = int.Parse(strval);
			strval = (string)ht["prob_pos" + (data.pos + 1)];
			data.probability[index] = int.Parse(strval);
		}

		//support
		foreach (RobotBuildData data in supportList)
		{
			strval = (string)ht["wait_pos" + (data.pos + 1)];
			data.waitTime[index] = int.Parse(strval);
			strval = (string)ht["prob_pos" + (data.pos + 1)];
			data.probability[index] = int.Parse(strval);
		}
	}
	
	private	void _LoadUnitsData(RobotType _robotType)
	{
		this.normalList.Clear();
		this.supportList.Clear();
		// Seeds Unity's random generator with the current second, which is only 0 to 59.
		Random.seed = System.DateTime.Now.Second;
		string postDataFileName = null;
		switch (_robotType)
		{
			case RobotType.normal:
				postDataFileName = "RobotArgsNormal";
				break;
			case RobotType.defense:
				postDataFileName = "RobotArgsDefense";
				break;
			case RobotType.attack:
				postDataFileName = "RobotArgsAttack";
				break;
			default:
				postDataFileName = "RobotArgsNormal";
				break;
		}
		
		// totalUnitsList holds short codes, while the local normalList and supportList hold
		// head-code-prefixed codes and shadow the fields of the same name.
		List<string> totalUnitsList = UnlockUnitData.Instance.GetTotalUnlockRobot(this.cmdLevel);
		List<string> normalList = new List<string>();
		List<string> supportList = new List<string>();
		
		string countryHeadCode = DataUtil.GetCountryHeadCode(this.aiCountry);
		foreach (string temp in totalUnitsList)
		{
			if (DataUtil.IsSupportShortCode(temp))
			{
				supportList.Add(countryHeadCode + temp);
			}
			else
			{
				normalList.Add(countryHeadCode + temp);
			}
		}
		
		string recStr = Util.GetRecourceText(postDataFileName);
		Hashtable ht = (Hashtable)MiniJSON.jsonDecode(recStr);
		string[] arr = null;
		
		//先根据启动兵种设定位置
		int maxPos = 9;
		// Nine slots; indexes below normalMaxPos (6) are normal slots and the rest are support
		// slots.
		bool[] poseFlagArr = new bool[maxPos];
		for (int i = 0; i < poseFlagArr.Length; i++)
		{
			poseFlagArr[i] = false;
		}

		//逆向
		List<string> normalUnitCodeList = new List<string>();
		List<string> supportUnitCodeList = new List<string>();
		
		// The range lists are filtered to unlocked units; the key names must match the resource
		// files exactly, including "supprtUnitRange".
		arr = ((string)ht["normalUnitRange"]).Split(',');
		foreach (string shortCode in arr)
		{
			if(totalUnitsList.Contains(shortCode))
			{
				normalUnitCodeList.Add(shortCode);
			}
		}
		
		arr = ((string)ht["supprtUnitRange"]).Split(',');
		foreach (string shortCode in arr)
		{
			if(totalUnitsList.Contains(shortCode))
			{
				supportUnitCodeList.Add(shortCode);
			}
		}
		
		//设定每个位置的战斗单位(按照固定位置来)
		int normalMaxPos = 6;
		// First pass: each slot takes a random unlocked candidate from its own "unit_posN" list,
		// and removing the pick from totalUnitsList stops any later slot from taking it.
		for (int i = 0; i < maxPos; i++)
		{
			arr = ((string)ht["unit_pos" + (i + 1)]).Split(',');
			List<string> tempList = new List<string>();
			foreach (string shortCode in arr)
			{
				if(totalUnitsList.Contains(shortCode))
				{
					tempList.Add(shortCode);
				}
			}
			if (tempList.Count > 0)
			{
				int index = UnityEngine.Random.Range(0, tempList.Count);
				string unitCode = tempList[index];
				RobotBuildData data = new RobotBuildData();
				data.unitCode = countryHeadCode + unitCode;
				data.pos = i;
				if (i < normalMaxPos)
				{
					normalUnitCodeList.Remove(unitCode);
					normalList.Remove(countryHeadCode + unitCode);
					this.normalList.Add(data);
				}
				else
				{
					supportUnitCodeList.Remove(unitCode);
					supportList.Remove(countryHeadCode + unitCode);
					this.supportList.Add(data);
				}
				
				//解锁坑位时
				totalUnitsList.Remove(unitCode);
				poseFlagArr[i] = true;
			}
		}
		
		//设定没有配置到的位置
		for (int i = 0; i < maxPos; i++)
		{
			// Second pass: slots still empty draw from the filtered range lists, again only among
			// units not yet used.
			if (poseFlagArr[i]) continue;
			
			List<string> tempList = new List<string>();
			if (i < normalMaxPos)
			{
				foreach (string shortCode in normalUnitCodeList)
				{
					if(totalUnitsList.Contains(shortCode))
					{
						tempList.Add(shortCode);
					}
				}
			}
			else
			{
				foreach (string shortCode in supportUnitCodeList)
				{
					if(totalUnitsList.Contains(shortCode))
					{
						tempList.Add(shortCode);
					}
				}
			}
			
			if (tempList.Count <= 0)
			{
				continue;
			}
			
			int index = UnityEngine.Random.Range(0, tempList.Count);
			string unitCode = tempList[index];
			RobotBuildData data = new RobotBuildData();
			data.unitCode = countryHeadCode + unitCode;
			data.pos = i;
			
			if (i < normalMaxPos)
			{
				normalUnitCodeList.Remove(unitCode);
				normalList.Remove(countryHeadCode + unitCode);
				this.normalList.Add(data);
			}
			else
			{
				supportUnitCodeList.Remove(unitCode);
				supportList.Remove(countryHeadCode + unitCode);
				this.supportList.Add(data);
			}
			totalUnitsList.Remove(unitCode);
			
			poseFlagArr[i] = true;
		}
		
		//正向通用
		for (int i = 0; i < maxPos; i++)
		{
			// Third pass: remaining empty slots draw from the local lists, whose codes already
			// carry the head code, so no prefix is added here.
			if (poseFlagArr[i]) continue;
			
			List<string> tempList = null;
			
			if (i < normalMaxPos)
			{
				tempList = normalList;
			}
			else
			{
				tempList = supportList;
			}
			
			if (tempList.Count <= 0)
			{
				continue;
			}
			
			int index = UnityEngine.Random.Range(0, tempList.Count);
			string unitCode = tempList[index];
			RobotBuildData data = new RobotBuildData();
			data.unitCode = unitCode;
			data.pos = i;
			
			if (i < normalMaxPos)
			{
				normalUnitCodeList.Remove(unitCode);
				normalList.Remove(unitCode);
				this.normalList.Add(data);
			}
			else
			{
				supportUnitCodeList.Remove(unitCode);
				supportList.Remove(unitCode);
				this.supportList.Add(data);
			}
			totalUnitsList.Remove(unitCode);
			
			poseFlagArr[i] = true;
		}
		
		// Each slot gets the base level plus a random 0 to perAdd, capped by what is left of the
		// total budget. With a total of 3 and per 2, rolls of 2 and 2 give +2, then +1, then +0
		// for the rest.
		int normalTotalLevelAdd = int.Parse((string)ht["normalTotalLevelAdd"]);  //关卡数，角色等级总波动范围
		int normalPerLevelAdd = int.Parse((string)ht["normalPerLevelAdd"]);
		int supportTotalLevelAdd = int.Parse((string)ht["supportTotalLevelAdd"]);
		int supportPerLevelAdd = int.Parse((string)ht["supportPerLevelAdd"]);
		
		foreach (RobotBuildData ud in this.normalList)
		{
			ud.level = this.robotCmdData.unitLevel;
			if (normalTotalLevelAdd > 0)
			{
				int addVal = UnityEngine.Random.Range(0, normalPerLevelAdd + 1);
				if (addVal > normalTotalLevelAdd)
				{
					addVal = normalTotalLevelAdd;
				}
				ud.level += addVal;
				normalTotalLevelAdd -= addVal;
			}
		}	
		
		foreach (RobotBuildData od in this.supportList)
		{
			od.level = this.robotCmdData.unitLevel;
			if (supportTotalLevelAdd > 0)
			{
				int addVal = UnityEngine.Random.Range(0, supportPerLevelAdd + 1);
				if (addVal > supportTotalLevelAdd)
				{
					addVal = supportTotalLevelAdd;
				}
				od.level += addVal;
				supportTotalLevelAdd -= addVal;
			}
		}
		
		// Sized only now, once the slot lists are final, so their indexes line up with the lists.
		this.lastCreateNormalTime = new int[this.normalList.Count];
		this.lastCreateSupportTime = new int[this.supportList.Count];
	}

}
