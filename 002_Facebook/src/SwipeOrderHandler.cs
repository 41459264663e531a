/*
 * Turns two-finger swipes into orders for every visible ground unit: left or right sends them
 * along a directional path, and down clears their paths. Inst finds or creates a single instance;
 * Awake subscribes to the swipe message and OnDestroy unsubscribes. Swipes are ignored until
 * Active is called and while the freeze count is above zero. Recent move orders are kept in
 * lastMoveCmdRecord, so a repeated swipe in the same direction within MoveCmdRecord.MIN_INTERVAL
 * does not resend paths.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataRecordSys.Entity;

public class SwipeOrderHandler : MonoBehaviour {

	private static SwipeOrderHandler _inst;
	public static SwipeOrderHandler Inst  
	{
		get  
		{
			// Looks for an existing component in the scene first and creates a new GameObject only
			// if none is found.
			if(!_inst)  
			{
				_inst = (SwipeOrderHandler) FindObjectOfType(typeof(SwipeOrderHandler));
				if(!_inst)  
				{
					GameObject container = new GameObject("SwipeOrderHandler");
					_inst = container.AddComponent<SwipeOrderHandler>();
				}
			}
			return _inst;
		}
	}

	void Awake ()
	{
		freeze = 0;
		isActive = false;
		lastMoveCmdRecord = new List<MoveCmdRecord>();
		Messenger<BattlefieldSwipeRecognizer.SwipeDirection>.AddListener("TwoFingerSwipe", OnTwoFingerSwipeEvt);
	}
	
	void OnDestroy ()
	{
		lastMoveCmdRecord.Clear();
		Messenger<BattlefieldSwipeRecognizer.SwipeDirection>.RemoveListener("TwoFingerSwipe", OnTwoFingerSwipeEvt);
		_inst = null;
	}

	#region interface

	public bool IsActive { get { return isActive; } }

	public void Active()
	{
		// battlefieldScreen is read by AllMove and AllStop, which run only after this call because
		// isActive gates every swipe.
		this.battlefieldScreen = ScreenInformation.BattlefieldScreen;
		freeze = 0;
		isActive = true;
	}

	public void Disactive()
	{
		isActive = false;
	}
	
	public void Freeze()
	{
		freeze++;
	}
	
	public void UnFreeze()
	{
		if(freeze > 0)
		{
			freeze--;
		}
	}

	#endregion

	#region two-figure swip handler

	void OnTwoFingerSwipeEvt(BattlefieldSwipeRecognizer.SwipeDirection _direction)
	{
		if(!isActive || freeze > 0 || !InGameCameraControl.IsExsit) { return; }
		
		UnitDirection cmdDir = UnitDirection.LEFT;
		switch (_direction)
		{
		// Directions are mirrored when the local side is not MINE, so the same screen swipe maps
		// to the opposite unit direction.
		case BattlefieldSwipeRecognizer.SwipeDirection.Left: cmdDir = (BattleManager.Inst.LocalBattleSite == BattleSite.MINE) ? UnitDirection.LEFT : UnitDirection.RIGHT;  AllMove(cmdDir); break;
		case BattlefieldSwipeRecognizer.SwipeDirection.Right: cmdDir = (BattleManager.Inst.LocalBattleSite == BattleSite.MINE) ? UnitDirection.RIGHT : UnitDirection.LEFT;  AllMove(cmdDir); break;
			
		case BattlefieldSwipeRecognizer.SwipeDirection.Down:	AllStop(); break;
		}
	}

	#endregion

	#region handlers

	private void AllMove(UnitDirection _dir)
	{
		List<GroundMovableUnit> validUnits = new List<GroundMovableUnit>();

		Dictionary<string, BasicUnit> units = UnitManager2D.Instance.ObjectPoolA;
		foreach(BasicUnit unit in units.Values)
		{
			if(unit == null) { continue; }

			// Only units whose position is visible on the battlefield screen get orders.
			if(!battlefieldScreen.IsPointVisable(unit.transform.position)) { continue; }

			if(unit is GroundMovableUnit)
			{
				GroundMovableUnit moveUnit = unit as GroundMovableUnit;
				
				// Each ungrouped unit is ordered on its own. Each group gets one entry, which is
				// replaced by the group's Index 0 member when that member is reached.
				if(moveUnit.GroupID < 0)		// ungroup case 
				{
					validUnits.Add(moveUnit);
				}
				else
				{
					bool findGroupID = false;

					for(int i = 0; i < validUnits.Count; ++i)
					{
						if(validUnits[i].GroupID == moveUnit.GroupID)
						{
							findGroupID = true;
							if(moveUnit.Index == 0)
							{
								validUnits[i] = moveUnit;
								break;
							}
						}
					}

					if(!findGroupID)
					{
						validUnits.Add(moveUnit);
					}
				}
			}
		}

		// Stale records are expired first, so the check below skips only units ordered in this
		// same direction within the last 2 seconds. Example: right at 10 s orders a unit, right at
		// 11 s skips it, right at 12.5 s orders it again, and left at 11 s orders it at once.
		RefreshMoveCmdRecord(_dir);

		foreach(GroundMovableUnit validUnit in validUnits)
		{
			// 去掉短时间内重复复制已经复制过的指令（迭代优化过程中的遗留）
			bool bRepeatedCommand = false;

			for(int i = 0; i < lastMoveCmdRecord.Count; i++)
			{
				if(lastMoveCmdRecord[i].Unit == validUnit)
				{
					bRepeatedCommand = true;
					break;
				}
			}

			if(bRepeatedCommand)
			{
				continue;
			}


			int ignoreObstacle = ObstacleManager.Instance.GetIgnoreObstacle(validUnit.UnitCode);

			List<Vector3> path = ObstacleManager.Instance.DirectionPath(validUnit.transform.position, BattleManager.Inst.GetBattleSite(true), _dir, ignoreObstacle);

			GroupManager.Instance.SetPathPoints(validUnit, path.ToArray());

			MoveCmdRecord newRecord = new MoveCmdRecord(validUnit, Time.time, _dir);
			lastMoveCmdRecord.Add(newRecord);
		}
	}
	
	private void AllStop()
	{
		Dictionary<string, BasicUnit> units = UnitManager2D.Instance.ObjectPoolA;
		foreach(BasicUnit unit in units.Values)
		{
			if(unit == null) { continue; }
			
			if(!battlefieldScreen.IsPointVisable(unit.transform.position)) { continue; }
			
			if(unit is GroundMovableUnit)
			{
				GroundMovableUnit moveUnit = unit as GroundMovableUnit;
				
				GroupManager.Instance.ClearPath(moveUnit);
			}
		}

		// Clearing the records lets the next swipe order every unit again straight away.
		ClearAllMoveCmdRecord();
	}

	private void ClearAllMoveCmdRecord()
	{
		lastMoveCmdRecord.Clear();
	}
	
	private void RefreshMoveCmdRecord(UnitDirection _dir)
	{
		// 删除方向不同或超过2秒的move指令记录
		for(int i = 0; i < lastMoveCmdRecord.Count; )
		{
			MoveCmdRecord instrcution = lastMoveCmdRecord[i];
			if(instrcution.LastMoveDir != _dir || (Time.time - instrcution.LastMoveTime) > MoveCmdRecord.MIN_INTERVAL)
			{
				// i is not advanced after a removal because the next record has shifted into slot
				// i.
				lastMoveCmdRecord.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}

	}

	#endregion

	#region data

	private ScreenInformation battlefieldScreen;

	private int freeze = 0;							// freeze to block

	private bool isActive = false;

	private List<MoveCmdRecord>	lastMoveCmdRecord = new List<MoveCmdRecord>();		// 记录最近swipe移动指令

	#endregion
}
