/*
 * Holds one unit type's training queue: how many units are waiting, how many are ready, and the
 * server times when waiting began and when the current unit's training started. A start time not
 * above 0 (normally -1) means nothing is training, and SetWaitCount forces -1 whenever the wait
 * count drops to 0. Remaining times are derived from ServersTime and the training time for the
 * unit's current level. StartTraining(start, canUseTime) replays elapsed time to move finished
 * units from waiting to ready. The state round-trips through a Hashtable of strings with keys swt,
 * stt, wc and rc.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class TrainingInfo
{
	private string unitCode;
	public string UnitCode{ get { return unitCode; } }

	private double startWaitingTime; 
	public double StartWaitingTime { get{ return startWaitingTime;} }

	private double startTrainingTime;
	public double StartTrainingTime{ get{ return startTrainingTime;} }

	private int waitCount;
	public int WaitCount { get { return waitCount;} }

	private int readyCount;
	public int ReadyCount { get { return readyCount;} }

	/// <summary>
	/// Trained units ready to be sent into battle.
	/// </summary>
	public int Quantity { get { return readyCount; } }
	
	public TrainingInfo(string _unitCode)
	{
		this.unitCode = _unitCode;

		SetWaitCount(0);

		SetReadyCount(0);

		this.startWaitingTime = ServersTime.Inst.ServerTime;
		this.startTrainingTime = -1;
	}
	
	public Hashtable ExportToHashtable()
	{
		//Json string example:
		//{"swt":"1416902768","stt":"1416902774","wc":"3","rc":"3"}
		
		Hashtable htTrainingInfoBack = new Hashtable();
		// Times are written with one decimal place, e.g. 1416902768 becomes "1416902768.0", which
		// double.Parse in Load reads back.
		htTrainingInfoBack["swt"] = startWaitingTime.ToString("F1");
		htTrainingInfoBack["stt"] = startTrainingTime.ToString("F1");
		htTrainingInfoBack["wc"] = waitCount.ToString();
		htTrainingInfoBack["rc"] = readyCount.ToString();
		
		return htTrainingInfoBack;
	}
	
	public void Load(Hashtable _table)
	{
		// A missing key or an unparsable value resets the whole entry to a fresh idle state rather
		// than keeping the fields already read.
		try 
		{
			//server time in seconds.
			this.startWaitingTime = double.Parse(_table["swt"].ToString());
			this.startTrainingTime = double.Parse(_table["stt"].ToString());
			SetWaitCount(int.Parse(_table["wc"].ToString()));
			SetReadyCount(int.Parse(_table["rc"].ToString()));
		}
		catch
		{
			this.startWaitingTime = ServersTime.Inst.ServerTime;
			this.startTrainingTime = -1;
			SetWaitCount(0);
			SetReadyCount(0);
		}
	}

	/// <summary>
	/// 增加等待数量。
	/// </summary>
	public void IncreaseWaitCount()
	{
		SetWaitCount(waitCount+1);
	}	

	/// <summary>
	/// 减少等待数量。
	/// </summary>
	public void DecreaseWaitCount()
	{
		SetWaitCount(waitCount-1);
	}

	/// <summary>
	/// 设置就绪数量。
	/// </summary>
	/// <param name="_value"></param>
	public void SetReadyCount(int _value)
	{
		this.readyCount = _value;
	}

	/// <summary>
	/// 减少就绪数量。
	/// </summary>
	/// <param name="_value"></param>
	public void DecreaseReadyCount(int _value)
	{
		// Clamped so removing more units than are ready leaves 0.
		int value = readyCount - _value;
		if(value < 0)
		{
			value = 0;
		}

		SetReadyCount(value);
	}

	/// <summary>
	/// 设置等待数量。
	/// </summary>
	/// <param name="_value"></param>
	public void SetWaitCount(int _value)
	{
		// Negative values become 0, and an empty queue also clears the training start time.
		if(_value <= 0) 
		{
			_value = 0;
			this.startTrainingTime = -1;
		}
		this.waitCount = _value;
	}

	/// <summary>
	/// 获取当前一个兵的剩余训练时间。
	/// </summary>
	/// <returns></returns>
	public double GetCurOneTrainingRemainTime()
	{
		// MaxValue when nothing is training, so callers comparing with 0 never treat an idle entry
		// as finished.
		double remainTime = double.MaxValue;
		if(startTrainingTime > 0)
		{
			double timeCost = TrainingCostTime();

			double currentTime = ServersTime.Inst.ServerTime;
			double existTime = currentTime - startTrainingTime;
			
			remainTime = timeCost - existTime;
			if(remainTime < 0)
			{
				remainTime = 0;
			}
		}

		return remainTime;
	}

	/// <summary>
	/// 获取总剩余训练时间。
	/// </summary>
	/// <returns></returns>
	public double GetTotalTrainingRemainTime()
	{
		double remainTime = double.MaxValue;
		if(startTrainingTime > 0)
		{
			double timeCost = TrainingCostTime();
			
			double currentTime = ServersTime.Inst.ServerTime;
			
			double existTime = currentTime - startTrainingTime;
			// For example, with a cost of 10 s, 3 waiting and 12 s elapsed: 30 − 12 = 18 s remain.
			double totalSingleTrainingTime = timeCost * waitCount;

			if(existTime >= totalSingleTrainingTime)
			{
				remainTime = 0;
			}
			else
			{
				remainTime = totalSingleTrainingTime - existTime;
			}
		}
		
		return remainTime;
	}

	/// <summary>
	/// 当前兵种是否正在训练。
	/// </summary>
	/// <returns><c>true</c> if this instance is training; otherwise, <c>false</c>.</returns>
	public bool IsTraining()
	{
		return startTrainingTime > 0;
	}
	
	/// <summary>
	/// 开始训练。
	/// </summary>
	public void StartTraining()
	{
		this.startTrainingTime = ServersTime.Inst.ServerTime;
	}

	/// <summary>
	/// 开始训练,所有这项训练队列需要的时间，在指定时间可用时间_canUseTime内，经过几轮训练成功。
	/// </summary>
	/// <param name="_startTime"></param>
	/// <param name="_canUseTime"></param>
	public double StartTraining(double _startTime, double _canUseTime)
	{
		this.startTrainingTime = _startTime;

		double singleCost = TrainingCostTime();

		//Calculate the count of completed train tasks.
		while(this.waitCount > 0 && _canUseTime > 0)
		{
			// Example: a cost of 10, 3 waiting and 25 s available. The first two passes leave 15
			// and 5, move two units to ready and advance the start time by 10 each. The third pass
			// leaves −5, completes nothing and ends the loop, returning −5 with one unit still
			// waiting.
			_canUseTime -= singleCost;

			if(_canUseTime >= 0)
			{
				//Move the first wait to ready.
				DecreaseWaitCount();
				SetReadyCount(this.readyCount+1);
				
				// When the last unit finishes, DecreaseWaitCount has already set the start time to
				// -1, so it is not advanced.
				if(this.waitCount > 0)
				{
					this.startTrainingTime += singleCost;
				}
			}
		}

		return _canUseTime;
	}

	public void StartWaiting()
	{
		this.startTrainingTime = -1;
		this.startWaitingTime = ServersTime.Inst.ServerTime;
	}

	/// <summary>
	/// 获取训练的剩余时间。
	/// </summary>
	/// <returns>The training time.</returns>
	public double GetTrainingTime()
	{
		if(IsTraining())
		{
			return GetTotalTrainingRemainTime();
		}
		else
		{
			// Training has not started, so the whole queue counts: e.g. 4 waiting at 10 s each
			// gives 40 s.
			return waitCount * TrainingCostTime();
		}
	}

	private double TrainingCostTime()
	{
		// The level is read on every call, so remaining times follow the unit's current level.
		int lev = UnitLevelManager.Inst.GetUnitLevel(unitCode);
		UnitTrainingCost costInfo = BasicAttrManager.instance.GetUnitTrainingCost(unitCode,lev);
		return costInfo.time;
	}
	
	/// <summary>
	/// 根据训练开始时间排序。
	/// </summary>
	/// <param name="t1"></param>
	/// <param name="t2"></param>
	/// <returns></returns>
	public static int CompareByStartWaitingTime(TrainingInfo t1,TrainingInfo t2){
		int compareResult = 0;
		// Nulls sort after every non-null entry; otherwise the earlier waiting start comes first.
		if(t1 == null){
			if(t2 == null)
				compareResult = 0;
			else 
				compareResult = 1;
		}
		else if(t2 == null){
			compareResult = -1;
		}
		else{
			if(t1.StartWaitingTime == t2.StartWaitingTime)
				compareResult = 0;
			else
				compareResult = t1.StartWaitingTime < t2.StartWaitingTime ? -1:1;
		}
		return compareResult;
	}

	/// <summary>
	/// 根据UnitIndex的顺序排序。
	/// </summary>
	/// <param name="t1"></param>
	/// <param name="t2"></param>
	/// <returns></returns>
	public static int CompareByUnitIndex(TrainingInfo t1, TrainingInfo t2)
	{
		int compareResult = 0;
		if(t1 == null){
			if(t2 == null)
				compareResult = 0;
			else
				compareResult = 1;
		}
		else if(t2 == null){
			compareResult = -1;
		}
		else{
			int index1 = BasicAttrManager.instance.GetSortIndex(t1.UnitCode);
			int index2 = BasicAttrManager.instance.GetSortIndex(t2.UnitCode);

			// Subtracting the indices gives ascending sort-index order.
			compareResult = index1 - index2;
		}
		return compareResult;
	}
}
