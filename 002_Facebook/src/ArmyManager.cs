/*
 * Tracks which army units the player owns and whether each newly unlocked unit has been shown.
 * Unlock rules are read from the UnitPossessCondition XML resource into a dictionary keyed by unit
 * code. GetAllSatisfyList checks those rules against the headquarter, armor workshop and airforce
 * workshop levels, and RefreshCurrentOwnArmy opens every unit that now qualifies. Ownership lives
 * in ArmySaveData objects, one per unit short code, while a separate Hashtable of display states
 * (1, 2, 3) is saved as JSON under the key localUnitState. The lazily created singleton must load
 * the conditions before it seeds display states, because the initial unit list is derived from
 * those conditions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

/// <summary>
/// 军队管理器。
/// </summary>
public class ArmyManager
{
	/// <summary>
	/// Created on first access to Inst; the constructor is private, so Inst is the only way to
	/// obtain an instance.
	/// </summary>
	private static ArmyManager _inst = null;
	public static ArmyManager Inst
	{
		get
		{
			if(_inst == null) 
			{
				_inst = new ArmyManager();
			}
			return _inst;
		}
	}

	//-------------------------------------------------------------------------
	// 军队解锁条件
	//-------------------------------------------------------------------------

	// 军队解锁条件数据库。
	private Dictionary<string,UnitPossessCondition> unitPossessConditionDic = new Dictionary<string,UnitPossessCondition>();

	//-------------------------------------------------------------------------
	// 军队拥有状态
	//-------------------------------------------------------------------------

	// 军队数据。
	private Dictionary<string,ArmySaveData> armyData = new Dictionary<string, ArmySaveData>();

	// 解锁的军队数据。("军队简码"->"未显示|新解锁|已显示")
	private Hashtable localUnitState = new Hashtable();

	public static void ReloadConfigData()
	{
		if(_inst != null)
		{
			_inst.LoadUnitPossessConditionData();
		}
		else
		{
			Inst.LoadUnitPossessConditionData();
		}
	}

	private ArmyManager()
	{
		// Conditions are loaded first because LoadLocalUnitState calls SetInitUnitShow, which
		// reads the initial unit list from them.
		LoadUnitPossessConditionData();
		InitArmyData();
		LoadLocalUnitState();
	}
	
	//-------------------------------------------------------------------------
	
	/// <summary>
	/// 初始化军队数据。
	/// </summary>
	private void InitArmyData()
	{
		armyData.Clear();

		List<string> unitCodeList = BasicAttrManager.instance.GetAllUnitShortCode();
		foreach(string unitCode in unitCodeList)
		{
			// Every short code BasicAttrManager lists gets a stored entry, so GetArmySaveData
			// finds a real object for any of them.
			ArmySaveData data = new ArmySaveData(unitCode,0,-1);
			armyData[unitCode] = data;
		}
	}

	private void LoadLocalUnitState()
	{
		string jsonUnitState = PersistentDataHelper.GetValue("localUnitState",string.Empty);

		// If the stored text is empty or does not parse to a table, the null result is replaced
		// below by an empty Hashtable.
		localUnitState = MiniJsonExtensions.hashtableFromJson(jsonUnitState);

		if(localUnitState == null)
		{
			localUnitState = new Hashtable();
		}
		
		// Runs on every load, so the initial units are marked 3 whatever was saved; the change is
		// only written back by a later save.
		SetInitUnitShow();
	}

	/// <summary>
	/// 导入军队数据。
	/// </summary>
	/// <param name="jsonArmyData">Json armyformat.</param>
	public void ImportArmyData(string jsonArmyData)
	{
		if(jsonArmyData == null)
		{
			return ;
		}
		
		Hashtable table = new Hashtable();
		table = MiniJsonExtensions.hashtableFromJson(jsonArmyData);
		if(table != null)
		{
			foreach (DictionaryEntry entry in table)
			{
				// Keys may be full unit codes; they are reduced to short codes so they match
				// armyData.
				string unitShortCode = DataUtil.GetUnitShortCode(entry.Key.ToString());
				ArmySaveData data = new ArmySaveData(unitShortCode,entry.Value.ToString());
				// Only entries whose parsed state is Open are applied; a unit already open locally
				// is never closed here.
				if(data.Possess == ArmyPossess.Open)
				{
					OpenUnit(unitShortCode);
				}
			}
		}
	}

	/// <summary>
	/// In the new user profile download request, all of the models must be refresh to min state of HQ level.
	/// In this way, the server won't refresh the battle power will the client tell ther user profile has download.
	/// </summary>
	public void RefreshBeforeNewUserProfileDownload()
	{
		List<string> unitCodeList = BasicAttrManager.instance.GetAllUnitShortCode();
		foreach(string unitCode in unitCodeList)
		{
			ArmySaveData data = GetArmySaveData(unitCode);
			// Goes through GetArmySaveData, so a code missing from armyData closes a throwaway
			// object and changes nothing stored.
			data.InternalClose();
		}
	}

	/// <summary>
	/// Refresh all the unit may be canbe possess in current city level.
	/// </summary>
	public List<string> RefreshCurrentOwnArmy()
	{
		List<string> curOwnedNewArmy = new List<string>();

		int hqLevel = Headquarter.Inst.Level;
		int armyLevel = ArmorWorkshop.Inst.Level;
		int afLevel = AirforceWorkshop.Inst.Level;

		// Uses the current levels of all three buildings; units whose condition fails
		// IsNormalCondition are never returned.
		List<string> unitCodeList = GetAllSatisfyList(hqLevel,armyLevel,afLevel);
		foreach(string unitCode in unitCodeList)
		{
			ArmySaveData data = GetArmySaveData(unitCode);
			// Only units still closed are opened and reported, so a second call at the same levels
			// returns an empty list; the broadcast is sent either way.
			if(data.Possess == ArmyPossess.Close)
			{
				OpenUnit(unitCode);
				curOwnedNewArmy.Add(unitCode);
			}
		}

		Messenger.Broadcast("RefreshCurrentOwnArmy");

		return curOwnedNewArmy;
	}

	/// <summary>
	/// 获得军队的拥有状态。
	/// </summary>
	/// <returns>The army possess.</returns>
	/// <param name="_unitCode">军队代码。</param>
	public ArmyPossess GetArmyPossess(string _unitCode)
	{
		return GetArmySaveData(_unitCode).Possess;
	}

	/// <summary>
	/// 是否是玩家拥有的军队。
	/// </summary>
	/// <returns><c>true</c> if this instance is open the specified _unitCode; otherwise, <c>false</c>.</returns>
	/// <param name="_unitCode">__unit code.</param>
	public bool IsOpen(string _unitCode)
	{
		return GetArmyPossess(_unitCode) == ArmyPossess.Open;
	}

	/// <summary>
	/// 开启单位。
	/// </summary>
	/// <param name="_unitCode">_unit code.</param>
	private void OpenUnit(string _unitCode)
	{
		ArmySaveData saveData = GetArmySaveData(_unitCode);
		OpenUnit(saveData);
	}

	private void OpenUnit(ArmySaveData _data)
	{
		// A unit gets display state 1 only the first time it opens; an existing entry, such as 3
		// for an initial unit, is kept.
		if(localUnitState.ContainsKey(_data.UnitShortCode) == false)
		{
			localUnitState[_data.UnitShortCode] = 1;
			SaveLocalUnitState();
		}

		_data.InternalOpen();
	}

	/// <summary>
	/// 取得指定军队的拥有状态。
	/// </summary>
	/// <param name="_unitCode"></param>
	public ArmySaveData GetArmySaveData(string _unitCode)
	{
		ArmySaveData data = null;
		string unitShortCode = string.Empty;
		if(!string.IsNullOrEmpty(_unitCode))
		{
			unitShortCode = DataUtil.GetUnitShortCode(_unitCode);
			// A code absent from armyData leaves data null.
			armyData.TryGetValue(unitShortCode,out data);
		}
		
		if(data == null)
		{
			// This fallback is not stored in armyData, so changes to it are lost; a null or empty
			// code yields one with an empty short code.
			data = new ArmySaveData(unitShortCode,0,-1);
		}
		
		return data;
	}

	/// <summary>
	/// 获得目前开启的军队数。
	/// </summary>
	/// <returns>The all open unit number.</returns>
	public int GetAllOpenUnitNum()
	{
		int num = 0;
		foreach(ArmySaveData data in armyData.Values)
		{
			if(data.Possess == ArmyPossess.Open)
			{
				++num;
			}
		}

		return num;
	}

	/// <summary>
	/// 获得目前开启的军队数。
	/// </summary>
	/// <returns>The all open unit number.</returns>
	public int GetAllOpenUnitNum(ArmyCategory _category)
	{
		int num = 0;
		foreach(KeyValuePair<string,ArmySaveData> kvp in armyData)
		{
			ArmySaveData data = kvp.Value;
			// Category is looked up by the stored short-code key.
			if(data.Possess == ArmyPossess.Open && BasicAttrManager.instance.GetUnitCategory(kvp.Key) == _category)
			{
				++num;
			}
		}
		
		return num;
	}

	/// <summary>
	/// Returns units that satisfy the conditions at the "to" levels but not at the "from" levels,
	/// i.e. those unlocked by that level change. For example, a unit needing headquarter level 3
	/// appears for HQ 2 to 3 but not for HQ 3 to 4.
	/// </summary>
	public List<string> GetOpenUnit(int _HQLevFrom,int _HQLevTo,int _ARMLevFrom,int _ARMLevTo,int _AFLevFrom,int _AFLevTo)
	{
		List<string> unitCodeList = new List<string>();

		List<string> fromCodeList = GetAllSatisfyList(_HQLevFrom,_ARMLevFrom,_AFLevFrom);
		List<string> toCodeList = GetAllSatisfyList(_HQLevTo,_ARMLevTo,_AFLevTo);

		foreach(string unitCode in toCodeList)
		{
			if(fromCodeList.Contains(unitCode) == false)
			{
				unitCodeList.Add(unitCode);
			}
		}

		return unitCodeList;
	}

	/// <summary>
	/// Moves the given unit from state 1 to 2 and every other unit in state 2 to 3, saving only if
	/// something changed. For example, with A=2 and B=1, ShowUnit(B) leaves A=3 and B=2; a unit in
	/// state 3 or absent keeps its state.
	/// </summary>
	public void ShowUnit(string _unitCode)
	{
		string unitShortCode = DataUtil.GetUnitShortCode(_unitCode);
		bool bSaveState = false;
		// 设置其他解锁的军队为已显示。
		List<string> unitCodeList = new List<string>();
		// Keys are collected first and changed afterwards, because modifying a Hashtable while
		// enumerating it throws InvalidOperationException.
		foreach(DictionaryEntry entry in localUnitState)
		{
			if(entry.Key.ToString() != unitShortCode)
			{
				// Values go through ToString so the parse works whether the JSON reader stored a
				// number or a string.
				int state = int.Parse(entry.Value.ToString());
				if(state == 2) // 新解锁
				{
					unitCodeList.Add(entry.Key.ToString());
				}
			}
		}
		
		if(unitCodeList.Count > 0)
		{
			bSaveState = true;
			foreach(string unitCode in unitCodeList)
			{
				localUnitState[unitCode] = 3;
			}
		}
		
		// 设置自身为已显示。
		if(localUnitState.Contains(unitShortCode))
		{
			int state = int.Parse(localUnitState[unitShortCode].ToString());
			if(state == 1)
			{
				bSaveState = true;
				localUnitState[unitShortCode] = 2;
			}
		}
		
		// 保存显示状态。
		if(bSaveState)
		{
			SaveLocalUnitState();
		}
	}
	
	private void SaveLocalUnitState()
	{
		PersistentDataHelper.SetValue("localUnitState",MiniJsonExtensions.toJson(localUnitState));
	}
	
	/// <summary>
	/// 取得指定军队的拥有数。
	/// </summary>
	/// <param name="_category"></param>
	/// <returns></returns>
	public int FreshUnitCnt(ArmyCategory _category)
	{
		int cnt = 0;

		foreach(DictionaryEntry entry in localUnitState)
		{
			string unitCode = entry.Key.ToString();
			int state = int.Parse(entry.Value.ToString());
			// Counts units in the given category that have opened but not yet been passed to
			// ShowUnit (state 1).
			if(state == 1 && _category == BasicAttrManager.instance.GetUnitCategory(unitCode))
			{
				++cnt;
			}
		}
		
		return cnt;
	}

	/// <summary>
	/// 是否显示新解锁兵种。
	/// </summary>
	/// <param name="_unitCode"></param>
	/// <returns></returns>
	public bool IsNewUnitShow(string _unitCode)
	{
		bool isShow = false;
		
		string unitShortCode = DataUtil.GetUnitShortCode (_unitCode);
		if(localUnitState.Contains(unitShortCode))
		{
			int state = int.Parse(localUnitState[unitShortCode].ToString());
			// Only state 2 counts; ShowUnit demotes every other state-2 unit, so right after a
			// ShowUnit call at most one unit returns true.
			if(state == 2) // 新解锁
			{
				isShow = true;
			}
		}
		
		return isShow;
	}

	/// <summary>
	/// 设置刚进游戏时，显示已解锁的兵种。
	/// </summary>
	/// <returns>The init unit show.</returns>
	private void SetInitUnitShow()
	{
		// Initial units are those satisfied at headquarter level 1 with both workshops at 0.
		List<string> curOwnedArmyList = GetInitUnitShortCode();
		foreach(string unitShortCode in curOwnedArmyList)
		{
			localUnitState[unitShortCode] = 3;
		}
	}

	/// <summary>
	/// 清空localUnitState。
	/// </summary>
	public void ClearLocalUnitState()
	{
		localUnitState.Clear();
		// Reseeding keeps the initial units at 3 so they are never counted as fresh by
		// FreshUnitCnt.
		SetInitUnitShow();
		
		PersistentDataHelper.SetValue("localUnitState",MiniJsonExtensions.toJson(localUnitState));
	}

	//-------------------------------------------------------------------------
	private void LoadUnitPossessConditionData()
	{
		// Cleared first so a reload through ReloadConfigData replaces entries rather than merging
		// them.
		unitPossessConditionDic.Clear();
		
		string content = Util.GetRecourceText("UnitPossessCondition");
		
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content);

		// The document's first child is taken as the root; each of its children is one unit
		// element.
		XmlNode node = doc.ChildNodes[0];
		foreach(XmlNode unitNode in node.ChildNodes)
		{
			//　军队代码。
			string unitCode = unitNode.Attributes["code"].Value;

			// 读取此军队所累积的所有解锁条件。
			UnitPossessCondition info = new UnitPossessCondition(unitCode);
			foreach(XmlAttribute condition in unitNode.Attributes)
			{
				if(condition.Name != "code")
				{
					// Every attribute other than code is a named integer condition; a non-integer
					// value makes int.Parse throw and stops the load.
					info.AddContition(condition.Name,int.Parse(condition.Value));
				}
			}
			
			// A repeated code replaces the conditions from the earlier element.
			unitPossessConditionDic[unitCode] = info;
		}
	}

	/// <summary>
	/// 获取指定军队的解锁条件。
	/// </summary>
	/// <returns>The possess condition.</returns>
	/// <param name="_unitCode">Unit code</param>
	public UnitPossessCondition GetPossessCondition(string _unitCode)
	{
		string unitShortCode = DataUtil.GetUnitShortCode(_unitCode);
		UnitPossessCondition condition = null;
		unitPossessConditionDic.TryGetValue(unitShortCode,out condition);
		
		if(condition == null)
		{
			// The fallback is built from the code as passed, not the short code, and is not
			// stored.
			condition = new UnitPossessCondition(_unitCode);
		}
		
		return condition;
	}
	
	/// <summary>
	/// 获取满足指定条件的所有军队。
	/// </summary>
	/// <returns>The all satisfy list.</returns>
	/// <param name="_hqLevel">Hq level.</param>
	/// <param name="_armorworkshopLevel">Armorworkshop level.</param>
	/// <param name="airforceworkshopLevel">Airforceworkshop level.</param>
	public List<string> GetAllSatisfyList(int _hqLevel,int _armorworkshopLevel,int airforceworkshopLevel)
	{
		List<string> satisfyList = new List<string>();

		foreach(KeyValuePair<string,UnitPossessCondition> kvp in unitPossessConditionDic)
		{
			UnitPossessCondition condition = kvp.Value;
			if(condition.IsNormalCondition() && condition.IsSatisfy(_hqLevel,_armorworkshopLevel,airforceworkshopLevel))
			{
				satisfyList.Add(kvp.Key);
			}
		}
		
		return satisfyList;
	}

	/// <summary>
	/// 获得刚进游戏时，默认拥有的军队列表。
	/// </summary>
	/// <returns>The init unit short code.</returns>
	public List<string> GetInitUnitShortCode()
	{	
		return GetAllSatisfyList(1,0,0);
	}
}
