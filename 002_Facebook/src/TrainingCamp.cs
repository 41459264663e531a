using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EZData;
using MyDebug;
using Debug = MyDebug.Debug;

public class TrainingCamp : MonoBehaviourContext
{
	private static TrainingCamp _inst = null;
	public static TrainingCamp Inst
	{
		get
		{
			if(_inst == null) 
			{ 
				_inst = UnityEngine.Object.FindObjectOfType(typeof(TrainingCamp)) as TrainingCamp;
				if(_inst == null) 
				{
					GameObject obj = new GameObject("TrainingCamp");
					_inst = obj.AddComponent<TrainingCamp>();
				}
				// The object is renamed to the type name whether it was found or newly created.
				_inst.gameObject.name = _inst.GetType().ToString();
			}
			return _inst;
		}
	}

	/// <summary>
	/// 获取存在的人口。
	/// </summary>
	/// <returns></returns>
	/// <param name="_category"></param>
	public int GetExistPopu(ArmyCategory _category = ArmyCategory.None)
	{
		int existPopu = 0;

		// Ready units and queued units both count toward population: trainingList and idleList
		// entries each add ReadyCount times the unit's population.
		foreach(TrainingInfo train in trainingList)
		{
			if(_category != ArmyCategory.None)
			{
				if(BasicAttrManager.instance.GetUnitCategory(train.UnitCode) == _category)
				{
					existPopu += train.ReadyCount * BasicAttrManager.instance.GetUnitPopu(train.UnitCode);
				}
			}
			else
			{
				existPopu += train.ReadyCount * BasicAttrManager.instance.GetUnitPopu(train.UnitCode);
			}
		}

		foreach(TrainingInfo train in idleList)
		{
			if(_category != ArmyCategory.None)
			{
				if(BasicAttrManager.instance.GetUnitCategory(train.UnitCode) == _category)
				{
					existPopu += train.ReadyCount * BasicAttrManager.instance.GetUnitPopu(train.UnitCode);
				}
			}
			else
			{
				existPopu += train.ReadyCount * BasicAttrManager.instance.GetUnitPopu(train.UnitCode);
			}
		}

		return existPopu;
	}

	/// <summary>
	/// 获取允许容纳的最大人口。
	/// </summary>
	/// <returns></returns>
	/// <param name="_category"></param>
	public int GetMaxPopu(ArmyCategory _category = ArmyCategory.None)
	{
		int popu = 0;

		switch(_category)
		{
		case ArmyCategory.SOLDIERS:
			popu = Headquarter.Inst.Popu;
			break;
		case ArmyCategory.ARMOR:
			popu = ArmorWorkshop.Inst.Popu;
			break;
		case ArmyCategory.AIRFORCE:
			popu = AirforceWorkshop.Inst.Popu;
			break;
		case ArmyCategory.None:
			// ArmyCategory.None means every category, so it adds the caps of all three buildings.
			popu = Headquarter.Inst.Popu + ArmorWorkshop.Inst.Popu + AirforceWorkshop.Inst.Popu;
			break;
		}

		return popu;
	}

	private bool changed = false;
	/// <summary>
	/// Set when the queues changed since the server was last told.
	/// </summary>
	private bool needRequest = false;
	private List<TrainingInfo> trainingList = new List<TrainingInfo>();
	private List<TrainingInfo> idleList = new List<TrainingInfo>();

	void Awake()
	{
		// Keeps one instance: a duplicate component destroys its own GameObject, and the kept one
		// survives scene loads.
		if ( _inst != null && _inst != this)
		{
			UnityEngine.Object.Destroy(gameObject);
			return;
		}

		_inst = this;
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// 读取训练列表信息。
	/// </summary>
	/// <param name="_jsonInfo"></param>
	public void Load(string _jsonInfo)
	{
		trainingList.Clear();
		idleList.Clear();

		Debug.Log(" >>> load TrainingCamp data :" + _jsonInfo);

		//Json string example:
		//{
		//"UnitCode/csb_01":
		//{"swt":"1416902541","stt":"1416902541","wc":"1","rc":"5"},
		//"UnitCode/csb_02":
		//{"swt":"1416902768","stt":"1416902774","wc":"3","rc":"3"}
		//}

		if(!string.IsNullOrEmpty(_jsonInfo))
		{
			Hashtable itemHashTable = MiniJsonExtensions.hashtableFromJson(_jsonInfo);
			if(itemHashTable != null)
			{
				foreach (DictionaryEntry entry in itemHashTable)
				{
					if(entry.Value is Hashtable)
					{
						string code = entry.Key.ToString();
						TrainingInfo training = new TrainingInfo(code);
						training.Load((Hashtable)entry.Value);

						//Move the training to trainingList or idleList.
						if(training.WaitCount > 0)
						{
							trainingList.Add(training);
						}
						else
						{
							idleList.Add(training);
						}
					}
				}			
			}
		}

		RefreshCurPopu();

		// Sorted by when waiting began before offline progress is computed, so older queues come
		// first in the list.
		trainingList.Sort(TrainingInfo.CompareByStartWaitingTime);

		//根据玩家离开时间，求出训练结果。
		CalcTrainingResultDuringLeave();

		//Fresh the state and result of training.
		CancelInvoke("Refresh");
		// After a load, the timer is restarted: first tick after 1 second, then every 0.5 seconds.
		// Cancelling first keeps repeated loads from stacking timers.
		InvokeRepeating("Refresh",1f,0.5f);
	}

	/// <summary>
	/// 生成Json数据。
	/// </summary>
	/// <returns>Hashtable format</returns>
	public string Export()
	{
		//Json string example:
		//{
		//"UnitCode/csb_01":
		//{"swt":"1416902541","stt":"1416902541","wc":"1","rc":"5"},
		//"UnitCode/csb_02":
		//{"swt":"1416902768","stt":"1416902774","wc":"3","rc":"3"}
		//}

		Hashtable htTraining = new Hashtable();

		foreach(TrainingInfo training in trainingList)
		{
			htTraining[training.UnitCode] = training.ExportToHashtable();
		}
		foreach(TrainingInfo training in idleList)
		{
			htTraining[training.UnitCode] = training.ExportToHashtable();
		}

		return MiniJsonExtensions.toJson(htTraining);
	}

	/// <summary>
	/// 根据玩家离开时间，求出训练结果。
	/// </summary>
	void CalcTrainingResultDuringLeave()
	{
		if(trainingList.Count > 0)
		{
			double serverTime = ServersTime.Inst.ServerTime;

			List<TrainingInfo> removeList = new List<TrainingInfo>();

			foreach(TrainingInfo training in trainingList)
			{
				if(!training.IsTraining())
				{
					// An entry that was waiting but never started is treated as having started
					// when it began waiting, so offline time counts from that moment.
					training.StartTraining(training.StartWaitingTime,0);
				}

				//计算到现在为止，训练的总时长。
				double startTrainingTime = training.StartTrainingTime;
				// All server time elapsed since the current unit started is spent at once by
				// StartTraining, which moves every completed unit to ready.
				double canUseTime = serverTime - startTrainingTime;

				//开始计算出训练结果。
				training.StartTraining(startTrainingTime,canUseTime);

				//如果等待数量为0，则讲训练队列从trainingList到idleList。
				if(training.WaitCount<=0)
				{
					removeList.Add(training);
				}
			}

			// Moving is done after the loop because removing from trainingList while iterating it
			// would break the foreach.
			foreach(TrainingInfo training in removeList)
			{
				RemoveFromTrainingList(training.UnitCode);
				idleList.Add(training);
			}

			if(removeList.Count > 0)
			{
				changed = true;
			}
		}
	}

	/// <summary>
	/// 单位训练。
	/// </summary>
	/// <param name="_unitCode">_unit code.</param>
	public void Training(string _unitCode)
	{
		//从队列中，找到当前_unitCode的训练队列。
		TrainingInfo training = FindFromTrainingList(_unitCode);

		//读取当前单位的费用。
		int lev = UnitLevelManager.Inst.GetUnitLevel(_unitCode);
		UnitTrainingCost costInfo = BasicAttrManager.instance.GetUnitTrainingCost(_unitCode,lev);

		//check popu max condition.
		bool canTrain = false;

		UnitInitAttr attr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
		int unitPopu = attr.popu;
		int existPopu = GetExistPopu(attr.category);
		int maxPopu = GetMaxPopu(attr.category);
		
		// Population is checked per category: the units already queued or ready in that category
		// plus one more unit must fit the cap of its building.
		if(existPopu + unitPopu <= maxPopu)
		{
			canTrain = true;
		}
		
		bool isEnough = false;
		//check the unit init training cost.
		if(canTrain)
		{
			// Cost is paid in silver first; any shortfall is converted with GoldToDiamond and
			// taken from Gold, and silver is then set to 0. If neither covers the cost, nothing is
			// deducted or queued.
			int lackSilver = costInfo.gold - Player.Instance.Silver;
			if(lackSilver <= 0)
			{
				Player.Instance.Silver -= costInfo.gold;
				isEnough = true;
			}
			else
			{
				int needGold = Util.GoldToDiamond(lackSilver);
				if(Player.Instance.Gold >= needGold)
				{
					Player.Instance.Silver = 0;
					Player.Instance.Gold -= needGold;
					isEnough = true;
				}
			}

			if(isEnough)
			{
				//if current unit has training item in train list.
				if(training !=null)
				{
					training.IncreaseWaitCount();
				}
				else
				{
					//Move the training info out from idle list.
					training = RemoveFromIdleList(_unitCode);
					
					//if the training info was not in idle list.
					if(training == null)
					{
						training = new TrainingInfo(_unitCode);
					}
					
					training.SetWaitCount(1);

					//初始化训练计时,如果此时没开始训练.
					training.StartWaiting();

					//Move traing item to train list.
					trainingList.Add(training);
				}

				changed = true;

				//马上刷新状态.
				Refresh();
			}
		}
	}

	/// <summary>
	/// 取消训练单位。
	/// </summary>
	/// <param name="_unitCode">_unit code.</param>
	public void CancelTraining(string _unitCode)
	{
		//get unit item in train list.
		TrainingInfo training = FindFromTrainingList(_unitCode);

		//if unit item was in train list.
		if(training != null)
		{
			training.DecreaseWaitCount();
			
			//if wait count was 0, move the training info to idle list.
			if(training.WaitCount <= 0)
			{
				//move the training item in train list to idle list.
				RemoveFromTrainingList(_unitCode);
				idleList.Add(training);
			}
		}	

		// Marked changed even when the unit was not queued, so Refresh still sends an update.
		changed = true;

		Refresh();
	}

	/// <summary>
	/// 减少training队列中的readyCount。
	/// </summary>
	/// <param name="_unitCode"></param>
	/// <returns></returns>
	public bool ReduceTraining(string _unitCode)
	{
		bool reduced = false;

		TrainingInfo train = GetTrainingInfo(_unitCode);
		if(train != null)
		{
			if(train.ReadyCount > 0)
			{
				train.DecreaseReadyCount(1);
				changed = true;
				reduced = true;
			}
		}

		if(changed)
		{
			Refresh();
		}

		return reduced;
	}

	/// <summary>
	/// 获取Trainging的状态信息。
	/// </summary>
	/// <param name="_unitCode"></param>
	/// <returns></returns>
	public TrainingInfo GetTrainingInfo(string _unitCode)
	{
		//if unit item was in train list.
		TrainingInfo training = FindFromTrainingList(_unitCode);
		
		//if unit item was not in train list, find it in idle list.
		if(training == null)
		{
			training = FindFromIdleList(_unitCode);
		}

		//if unit item was not in idle list, create it.
		if(training == null)
		{
			// Lookups never return null: an unknown unit gets an empty entry that is added to
			// idleList, so later lookups find the same object.
			training = new TrainingInfo(_unitCode);
			training.SetWaitCount(0);
			idleList.Add(training);
		}

		return training;
	}

	public List<TrainingInfo> GetTrainingList(ArmyCategory _category)
	{
		List<TrainingInfo> list = new List<TrainingInfo>();
		//add all unit info
		string unitHeaderCode = Player.Instance.UnitHeadCode;
		List<string> unitShortCodeList = BasicAttrManager.instance.GetAllUnitShortCode();
		
		foreach(string unitShortCode in unitShortCodeList)
		{
			if(BasicAttrManager.instance.GetUnitCategory(unitShortCode) == _category)
			{
				TrainingInfo info = GetTrainingInfo(unitHeaderCode+unitShortCode);
				
				// Entries with nothing ready or waiting are left out, although
				// GetTrainingInfo has just added them to idleList.
				if(info.ReadyCount + info.WaitCount > 0)
				{
					list.Add(info);
				}
			}
		}
		
		return list;
	}

	/// <summary>
	/// 根据建筑类型返回对应的训练列表。
	/// </summary>
	/// <returns>The training list.</returns>
	/// <param name="_workshopType">Workshop type.</param>
	public List<TrainingInfo> GetTrainingList(WorkshopType _workshopType)
	{
		ArmyCategory category = ArmyCategory.None;
		switch(_workshopType)
		{
		case WorkshopType.Headquarter:
			category = ArmyCategory.SOLDIERS;
			break;
		case WorkshopType.Armor:
			category = ArmyCategory.ARMOR;
			break;
		case WorkshopType.Airforce:
			category = ArmyCategory.AIRFORCE;
			break;
		}
		
		return GetTrainingList(category);
	}
	
	//move training item in train list.
	TrainingInfo RemoveFromTrainingList(string _unitCode)
	{
		TrainingInfo training = FindFromTrainingList(_unitCode);
		trainingList.Remove(training);
		return training;
	}
	
	//move training item in idle list.
	TrainingInfo RemoveFromIdleList(string _unitCode)
	{
		TrainingInfo training = FindFromIdleList(_unitCode);
		idleList.Remove(training);
		return training;
	}

	/// <summary>
	/// 刷新（定时调用）
	/// </summary>
	private void Refresh()
	{
		if(trainingList.Count > 0)
		{
			List<TrainingInfo> removeList = new List<TrainingInfo>();
			
			//update training item and get 
			foreach(TrainingInfo training in trainingList)
			{
				//if current item was not training, start to train unit.
				if(!training.IsTraining())
				{
					training.StartTraining();
					changed = true;
				}
				
				//get current unit training remain time.
				//if remain time was 0, set readyCount += 1, waitCount -=1.
				if(training.GetCurOneTrainingRemainTime() <= 0)
				{
					training.DecreaseWaitCount();
					training.SetReadyCount(training.ReadyCount+1);

					//开始下一个训练项。
					training.StartTraining();
					
					//if wait count was 0, move the training info to idle list.
					if(training.GetTotalTrainingRemainTime() <= 0)
					{
						removeList.Add(training);
					}
					
					changed = true;
				}
			}
			
			//move training item which wait count is 0 to idle list.
			foreach(TrainingInfo training in removeList)
			{
				RemoveFromTrainingList(training.UnitCode);
				idleList.Add(training);

				Debug.Log(Export());
			}
		}
		
		//if any change occur, keep it for the next request
		if(changed)
		{
			RefreshCurPopu();
			changed = false;
			needRequest = true;
		}
	}

	/// <summary>
	/// 获得全部训练时间。
	/// </summary>
	/// <returns>The total training remain time.</returns>
	public double GetTotalTrainingRemainTime()
	{
		double totalRemainTime = 0;
		foreach(TrainingInfo train in trainingList)
		{
			// Adds the remaining time of each queue; units waiting but not started count their
			// full cost.
			totalRemainTime += train.GetTrainingTime();
		}
		
		return totalRemainTime;
	}
	
	/// <summary>
	/// 从训练序列中找指定兵种的信息。
	/// </summary>
	/// <param name="_unitCode"></param>
	/// <returns></returns>
	TrainingInfo FindFromTrainingList(string _unitCode)
	{
		TrainingInfo foundTraining = null;

		foreach(TrainingInfo training in trainingList)
		{
			if(training.UnitCode == _unitCode)
			{
				foundTraining = training;
				break;
			}
		}
		return foundTraining;
	}

	/// <summary>
	/// 从Idel队列中找到指定兵种的信息。
	/// </summary>
	/// <param name="_unitCode"></param>
	/// <returns></returns>
	TrainingInfo FindFromIdleList(string _unitCode)
	{
		TrainingInfo foundIdle = null;
		
		foreach(TrainingInfo idle in idleList)
		{
			if(idle.UnitCode == _unitCode)
			{
				foundIdle = idle;
				break;
			}
		}
		return foundIdle;
	}

	public bool NeedRequestUpdate()
	{
		return needRequest;
	}

	public void RequestUpdate()
	{
		needRequest = false;
		RequestUpdate("update");
	}

	/// <summary>
	/// 向服务器发送训练报文。
	/// </summary>
	/// <param name="_operate"></param>
	private void RequestUpdate(String _operate)
	{
		Hashtable htTraining = new Hashtable();
		htTraining["operate"] = _operate;
		htTraining["data"] = Export();

		MonoSingleton<UserWWWService>.inst.RPC("UpdateTrainingCamp",MiniJsonExtensions.toJson(htTraining));
	}
	
	/// <summary>
	/// get all training info.
	/// </summary>
	/// <returns>training info</returns>
	public List<TrainingInfo> GetAllTrainingInfo()
	{
		List<TrainingInfo> listInfo = new List<TrainingInfo>();
		
		foreach(TrainingInfo info in trainingList)
		{
			listInfo.Add(info);
		}
		
		foreach(TrainingInfo info in idleList)
		{
			listInfo.Add(info);
		}
		
		return listInfo;
	}

	/// <summary>
	/// 刷新当前人口数。
	/// </summary>
	private void RefreshCurPopu()	
	{
		Messenger.Broadcast("PopulationUpdated");
	}
}
