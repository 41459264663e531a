/*
 * Steers the units of side B, found in UnitManager2D's pool B and list B, while units that report
 * IsA are ignored. Awake subscribes to unit, defence and Messenger events, and Init must then be
 * called to start the one-second AICycle and the RandomMove, AllUnitsAssult and FindUnitGetCamp
 * coroutines. Before the general assault, RandomMove edges idle units forward and FindUnitGetCamp
 * sends one soldier to grab a camp. Once AllUnitsAssult sets isUnitsAssult, AICycle starts sending
 * groups to camps or assaults and pulling them back. Per-unit RobotState objects, defence records
 * and the camp-grab fields are shared by all of these paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActionControl_Robot : MonoBehaviour {
	/// <summary>
	/// Reused in several places: the minimum seconds between Assist calls, the retreat time in
	/// attack mode, the defence percent in normal mode, and, minus 4, the 6-second wait in
	/// CompletedAvoidSupport.
	/// </summary>
	private const int ASSIT_INTERVAL = 10;
	/// <summary>
	/// Seconds both before the first AICycle call and between later calls of InvokeRepeating.
	/// </summary>
	private const int AI_CYCLE_INTERVAL = 1;                           //循环时间间隔
	/// <summary>
	/// Set in Init, and read as (int)aiSite == 0 to mean that forward is +x; any other value means
	/// forward is −x.
	/// </summary>
	private BattleSite aiSite;
	private float lastAssistTime = 0f;
	private RobotType robotMode;
	/// <summary>
	/// Refreshed when any GeneralUnit in pool A is attacking (AICycle) and when a B unit is hit
	/// (UnitBeAttack). AICycle retreats units once it is older than the mode's retreat time.
	/// </summary>
	private float lastPlayerAtkTime;
	/// <summary>
	/// Percent chance, compared with Random.Range(0, 100), that a unit beyond the first three
	/// dodges in AvoidSupportLater. It falls back to 50 when no RCBasicData exists.
	/// </summary>
	private int avoidSupportProb = 50;
	/// <summary>
	/// True while any non-support B unit stands past middleFieldX toward the front, as recomputed
	/// each AICycle.
	/// </summary>
	private bool isAdvantage;
	/// <summary>
	/// Defence each unit is currently heading for. Written group-wide by UpdateDefenceRecord and
	/// pruned on unit or defence destruction.
	/// </summary>
	private Dictionary<MovableUnit, Defence> unitCurDefence = new Dictionary<MovableUnit, Defence>();
	/// <summary>
	/// Defence the unit was heading for before its current one. It is passed as the last argument
	/// to FindNearDefence.
	/// </summary>
	private Dictionary<MovableUnit, Defence> unitLastDefence = new Dictionary<MovableUnit, Defence>();
	/// <summary>
	/// Camp cached on the first successful SearchCamp, so later checks only test its state.
	/// </summary>
	private MiddleBornPoint firstCamp;
	/// <summary>
	/// The single soldier sent for firstCamp. It is skipped by the general assault and by
	/// GetLastBlockUnits until AfterGrabCamp or OnUnitDestroy clears it.
	/// </summary>
	private MovableUnit firstGrabCampUnit = null;
	/// <summary>
	/// Created lazily by GetRobotState, so any movable unit gets a RobotState on first use.
	/// </summary>
	private Dictionary<MovableUnit, RobotState> unitStateDic = new Dictionary<MovableUnit, RobotState>();

	private float pauseTime = 0;//暂停时间

	/// <summary>
	/// x range of the near strip used by MoveToNearArea. Filled by ConfigNearArea.
	/// </summary>
	private float nearAreaLeftX;
	private float nearAreaRightX;
	/// <summary>
	/// Midpoint of the road bounds, used as the advantage line.
	/// </summary>
	private float middleFieldX;
	/// <summary>
	/// Flips once to true in AllUnitsAssult. It ends RandomMove, enables AICycle and makes newly
	/// started units assault at once.
	/// </summary>
	private bool isUnitsAssult = false;

	/// <summary>
	/// Subscribing here, not in Init, means events are heard as soon as the component exists. Each
	/// subscription has a matching removal in OnDestroy.
	/// </summary>
	void Awake () {
		UnitManager2D.UnitStartedEndEvent += UnitStarted;
		UnitManager2D.UnitDestroyEvent += OnUnitDestroy;
		UnitManager2D.UnitBeAttackEvent += UnitBeAttack;
		Messenger.AddListener("GameEndEvent", OnGameEnd);
		Defence.DefenceDestroyEvt += OnDefenceDestroy;
		Messenger<string, Vector3>.AddListener("PlayerCreateSupport", OnPlayerCreateSupport);
		Messenger<bool>.AddListener("BuildTower", BuildTower);
	}

	/// <summary>
	/// The events are static, so removing the handlers keeps the publishers from calling into or
	/// holding a destroyed component.
	/// </summary>
	void OnDestroy() {
		UnitManager2D.UnitStartedEndEvent -= UnitStarted;
		UnitManager2D.UnitDestroyEvent -= OnUnitDestroy;
		UnitManager2D.UnitBeAttackEvent -= UnitBeAttack;
		Messenger.RemoveListener("GameEndEvent", OnGameEnd);
		Defence.DefenceDestroyEvt -= OnDefenceDestroy;
		Messenger<string, Vector3>.RemoveListener("PlayerCreateSupport", OnPlayerCreateSupport);
		Messenger<bool>.RemoveListener("BuildTower", BuildTower);

		unitCurDefence.Clear();
		unitLastDefence.Clear();
		unitStateDic.Clear();

		unitCurDefence = null;
		unitLastDefence = null;
		unitStateDic = null;
		firstCamp = null;
		firstGrabCampUnit = null;
	}

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init(RobotType _mode, int _cmdLevel) {
		// Order matters: aiSite must be set before ConfigNearArea, which reads it.
		SwitchMode(_mode);
		aiSite = BattleManager.Inst.GetBattleSite(false);
		// The first AICycle runs after one second, then once per second.
		InvokeRepeating("AICycle", AI_CYCLE_INTERVAL, AI_CYCLE_INTERVAL);

		RCBasicData rcData = RobotDataManager.Inst.GetRCBasicData(_cmdLevel);
		avoidSupportProb = rcData == null ? 50 : rcData.avoidSupportProb;

		ConfigNearArea();
		StartCoroutine(AllUnitsAssult());
		StartCoroutine(FindUnitGetCamp());

		// Started by name so that AllUnitsAssult can stop it with StopCoroutine("RandomMove"),
		// which only stops coroutines started by string.
		StartCoroutine("RandomMove");
	}

	/// <summary>
	/// 切换机器人模式
	/// </summary>
	public void SwitchMode(RobotType _mode) {
		robotMode = _mode;
	}

	/// <summary>
	/// Pre-assault loop that, every few seconds, moves the B ground units that have idled in
	/// formation for at least 3 s toward a front line ahead of the average unit position.
	/// </summary>
	private IEnumerator RandomMove() {
		while (true) {
			if (isUnitsAssult) {
				//进攻后退出
				yield break;
			}
			
			Dictionary<string, BasicUnit> unitPool = UnitManager2D.Instance.ObjectPoolB;
			Vector3 averagePos = Vector3.zero;
			float averageAtkDis = 0f;//平均攻击范围
			float averageHp = 0f;
			float maxAtkDis = float.MinValue;
			int moveUnitCnt = 0;
			int waitMoveCnt = 0;
			//筛选要移动的单位
			List<GroundMovableUnit> waitChooseList = new List<GroundMovableUnit>();
			// Counts every GroundMovableUnit in the averages, but only units in formation for 3 s
			// or more become candidates.
			foreach (BasicUnit unit in unitPool.Values) {
					if (unit is GroundMovableUnit) {
						GroundMovableUnit gmUnit = (GroundMovableUnit)unit;
						moveUnitCnt++;
						averagePos += unit.transform.position;
						averageAtkDis += unit.FixedAtkRange;
						averageHp += unit.Health;
						if (maxAtkDis < unit.FixedAtkRange) {
							maxAtkDis = unit.FixedAtkRange;
						}
						if (unit.CurState == UnitState.InFormation && Time.time - gmUnit.LastEnterStateTime >= 3f) {
							waitChooseList.Add(gmUnit);
							waitMoveCnt++;
						}
					}
			}
			// With no candidates it waits a frame; this also keeps the divisions below from
			// dividing by zero, since moveUnitCnt is at least waitMoveCnt.
			if (waitMoveCnt < 1) {
				yield return null;
				continue;
			}
			averagePos /= moveUnitCnt;
			averageAtkDis /= moveUnitCnt;
			averageHp /= moveUnitCnt;
			// The integer Random.Range yields 0–59. Example: average x 1000, largest range 200 and
			// a roll of 30 give frontPos.x 1230 for site 0, or 770 otherwise.
			maxAtkDis += Random.Range(0, 60);
			Vector3 frontPos = averagePos;
			//X前移
			frontPos.x += (int)aiSite == 0 ? maxAtkDis : -maxAtkDis;

			//找出要移动单位的具体位置
			int[] tempIdx = new int[waitMoveCnt];
			// Shuffles the index order so that units are dispatched in a random order.
			for (int i=0; i<waitMoveCnt; i++) {
				tempIdx[i] = i;
			}
			for (int i=0; i<waitMoveCnt; i++) {
				int randSwapIdx = Random.Range(0, waitMoveCnt);
				int t = tempIdx[i];
				tempIdx[i] = tempIdx[randSwapIdx];
				tempIdx[randSwapIdx] = t;
			}
			int willMoveCnt = waitMoveCnt;
			for (int i=0; i<willMoveCnt; i++) {
				//寻路
				GroundMovableUnit gmUnit = waitChooseList[tempIdx[i]];
				Vector3 herePoint = gmUnit.transform.position;
				Vector3 nextPoint = herePoint;
				// Each unit aims for frontPos minus its own range, shrunk by 0–59, back toward its
				// own side, then goes only halfway. Example: unit at x 900, frontPos.x 1230, range
				// 150, roll 20 gives target 1100, then midpoint 1000.
				float tempAtkRange = gmUnit.FixedAtkRange - Random.Range(0, 60);
				nextPoint.x = ((int)aiSite == 0 ? frontPos.x - tempAtkRange : frontPos.x + tempAtkRange);
				nextPoint = (herePoint + nextPoint) * 0.5f;
				// The midpoint's y is replaced by a random road y.
				nextPoint.y = RoadManager.GetRandomY();
				int ignoreObstcle = ObstacleManager.Instance.GetIgnoreObstacle(gmUnit.UnitCode);
				nextPoint = ObstacleManager.Instance.FindValidPoint(nextPoint, ignoreObstcle, aiSite);
				List<Vector3> _pathPoints = ObstacleManager.Instance.FindPath(herePoint, nextPoint, ignoreObstcle);
				GroupManager.Instance.SetPathPoints(gmUnit, _pathPoints.ToArray());

				// Staggers orders 0.5–1 s apart, then pauses 4 s before the next pass.
				yield return new WaitForSeconds(Random.Range(0.5f, 1f));
			}
			yield return new WaitForSeconds(4);
		}
	}

	/// <summary>
	/// Does nothing until the general assault has begun.
	/// </summary>
	private void AICycle() {
		if(isUnitsAssult == false)
			return;
		
		Dictionary<string, BasicUnit> unitPool = null;
			unitPool = UnitManager2D.Instance.ObjectPoolA;
		foreach (BasicUnit unit in unitPool.Values) {
			if (unit is GeneralUnit) {
				GeneralUnit gUnit = (GeneralUnit)unit;
				if (gUnit.CurState == UnitState.Attack) {
					lastPlayerAtkTime = Time.time;
				}
			}
		}
		
		int totalIdleNum;
		UpdateAdvantageState(out totalIdleNum);
		
		int minIdleNumLimit = 0;
		int tmpAssultChooseCnt = 0;
		int retreatTime = 0;
		// Example for normal mode: more than 5 idle leaders send up to 3 groups, and 6 s without a
		// player attack triggers a retreat. Any other mode leaves all three values at 0, so
		// nothing is chosen and a retreat runs whenever a second has passed since the last attack.
		switch(robotMode) {
			case RobotType.normal:
				minIdleNumLimit = 5;
				tmpAssultChooseCnt = 3;
				retreatTime = 6;
				break;
			case RobotType.defense:
				minIdleNumLimit = 8;
				tmpAssultChooseCnt = 5;
				retreatTime = 3;
				break;
			case RobotType.attack:
				minIdleNumLimit = 3;
				tmpAssultChooseCnt = 3;
				retreatTime = ASSIT_INTERVAL;
				break;
		}
		
		//有优势就进攻
		if (totalIdleNum > minIdleNumLimit) {
			ChooseToAssult(tmpAssultChooseCnt);
		}
		
		//战斗发生且间隔n秒没有攻击就撤退
		if (Time.time - lastPlayerAtkTime > retreatTime) {
			RetreatUnits();
		}
	}

	/// <summary>
	/// Counts idle group leaders (Index 0, in formation) that are soldiers or armor, skipping
	/// support units. It also sets isAdvantage when any non-null, non-support unit is past midfield
	/// toward the front.
	/// </summary>
	private void UpdateAdvantageState(out int _totalIdleNum) {
		bool hasAdvan = false;
		Dictionary<string, BasicUnit> unitPool = UnitManager2D.Instance.ObjectPoolB;
		int soldierIdleCnt = 0;
		int armorIdleCnt = 0;
		foreach (BasicUnit unit in unitPool.Values) {
			if (unit == null || DataUtil.IsSupport(unit.UnitCode)) continue;
			if (unit is MovableUnit) {
				MovableUnit movUnit = (MovableUnit)unit;
				if (movUnit.CurState == UnitState.InFormation && movUnit.Index == 0) {
					if (movUnit.Category == ArmyCategory.SOLDIERS) {
						soldierIdleCnt++;
					} else if (movUnit.Category == ArmyCategory.ARMOR) {
						armorIdleCnt++;
					}
				}
			}
			// Once one unit is found across the line, later units are not checked.
			if (!hasAdvan) {
				if ((int)aiSite == 0) {
					hasAdvan = unit.transform.position.x > middleFieldX;
				} else {
					hasAdvan = unit.transform.position.x < middleFieldX;
				}
			}
		}
		if(isAdvantage != hasAdvan) {
			isAdvantage = hasAdvan;
		}
		_totalIdleNum = soldierIdleCnt + armorIdleCnt;
	}

	/// <summary>
	/// Two-stage retreat over successive cycles. Leaders in strikeBack are sent back and their
	/// groups marked retreat, keeping the saved lastCmdPosition. Leaders in retreat that have
	/// settled in formation then finish through RetreatCompleted.
	/// </summary>
	private void RetreatUnits() {
		Dictionary<string, BasicUnit> unitPool = UnitManager2D.Instance.ObjectPoolB;
		foreach (BasicUnit unit in unitPool.Values) {
			if (unit == null || DataUtil.IsSupport(unit.UnitCode)) continue;

			if (unit.Index == 0 && unit is MovableUnit) {
				MovableUnit movUnit = (MovableUnit)unit;
				RobotState rs = GetRobotState(movUnit);
				if (rs.stateType == RobotStateType.strikeBack) {
					//退回上一个状态
					GotoNearDefenceOrBackToLastPosition(movUnit);
					SetUnitGroupRS(movUnit, rs.lastCmdPosition, RobotStateType.retreat);
				} else if (rs.stateType == RobotStateType.retreat
						   && movUnit.CurState == UnitState.InFormation) {
					RetreatCompleted(movUnit, rs);
				}
			}
		}
	}

	/// <summary>
	/// Maps the finished retreat to a new state: grab when the unit reports IsInDefence, denfense
	/// otherwise, keeping lastCmdPosition.
	/// </summary>
	private void RetreatCompleted(MovableUnit _unit, RobotState rs) {
		//返回夺取或防守状态
		if (_unit.IsInDefence) {//已经在塔所在区域内了
			SetUnitGroupRS(_unit, rs.lastCmdPosition, RobotStateType.grab);
		} else {
			SetUnitGroupRS(_unit, rs.lastCmdPosition, RobotStateType.denfense);
		}
	}

	/// <summary>
	/// Half of the time the unit heads for a nearby defence. If that roll fails, or no defence is
	/// found, it paths back to its RobotState.lastCmdPosition.
	/// </summary>
	private void GotoNearDefenceOrBackToLastPosition(MovableUnit _unit) {
		RobotState rs = GetRobotState(_unit);
		int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
		Vector3 herePoint = _unit.transform.position;
		Vector3 nextPoint = rs.lastCmdPosition;
		if (UnityEngine.Random.Range(0, 100) < 50) {
			Defence nextDefence = DefenceManager.Instance.FindNearDefence(herePoint, aiSite, true, true);
			if (nextDefence != null) {
				nextPoint = nextDefence.GetSuitablePoint(nextDefence.GetRandomPoint());
			}
		}
		List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(herePoint, nextPoint, ignoreObsType);
		GroupManager.Instance.SetPathPoints(_unit, pathPoints.ToArray());
	}

	/// <summary>
	/// Walks pool B and picks up to _assultChooseCnt idle, non-occupying group leaders. Each leader
	/// is sent to a camp when one is found, otherwise it assaults. Every picked leader uses up one
	/// of the count either way.
	/// </summary>
	private void ChooseToAssult(int _assultChooseCnt) {
		Dictionary<string, BasicUnit> unitPool = UnitManager2D.Instance.ObjectPoolB;
		// Camps already given out in this call are passed to SearchCampToGrab so that two leaders
		// in the same call are not sent to the same camp.
		List<MiddleBornPoint> grabChooedPoints = new List<MiddleBornPoint>();
		
		Transform blueBornPot = BornPointMgr.Instance.GetOriBornPoint(true);
		Vector3 battleBornPos = blueBornPot.position;
		
		foreach (BasicUnit unit in unitPool.Values) {
			if (_assultChooseCnt <= 0) break;
			if (unit == null || DataUtil.IsSupport(unit.UnitCode)) continue;
			
			if (unit is MovableUnit) {
				MovableUnit movUnit = (MovableUnit)unit;
				if (!movUnit.IsOccupying && movUnit.CurState == UnitState.InFormation && movUnit.Index == 0) {
					//寻找要抓取的兵营
					MiddleBornPoint tmpPoint = null;
					if (BornPointMgr.Exsits) {
						Vector3 sourcePos = movUnit.transform.position;
						tmpPoint = BornPointMgr.Instance.SearchCampToGrab(false,
																		  sourcePos,
																		  battleBornPos,
																		  grabChooedPoints,
																		  true);
					}
					if (tmpPoint != null) {
						UnitToGrabCamp(movUnit, tmpPoint);
						grabChooedPoints.Add(tmpPoint);
					} else {
						//总攻		
						Assult(movUnit);
					}
					_assultChooseCnt--;
				}
			}
		}
	}

	/// <summary>
	/// Never returns null: a missing entry is created, stored and returned.
	/// </summary>
	private RobotState GetRobotState(MovableUnit _mUnit) {
		RobotState rs = null;
		if (!unitStateDic.TryGetValue(_mUnit, out rs)) {
			rs = new RobotState();
			unitStateDic[_mUnit] = rs;
		}
		return rs;
	}

	/// <summary>
	/// Gives every MovableUnit that GroupManager lists as the unit's group the same lastCmdPosition
	/// and the same state. Non-movable members are skipped.
	/// </summary>
	private void SetUnitGroupRS(MovableUnit _unit, Vector3 _position, RobotStateType _rsState) {
		List<BasicUnit> groupMembers = GroupManager.Instance.GetGroupMemember(_unit);
		foreach (BasicUnit member in groupMembers) {
			if (member is MovableUnit) {
				MovableUnit mUnit = (MovableUnit)member;
				RobotState rs = GetRobotState(mUnit);
				rs.lastCmdPosition = _position;
				rs.EnterRState(_rsState);
			}
		}
	}

	#region Search Defence
	/// <summary>
	/// 寻找下个塔
	/// </summary>
	/// <returns>下个防御塔.</returns>
	/// <param name="_unit">_unit</param>
	/// <param name="_curDefence">_curDefence</param>
	private Defence GetUnitNextDefence(MovableUnit _unit,BattleSite aiSite,out Defence _curDefence) {
		// A null unit yields null for both the result and the out value.
		if (_unit == null) {
			_curDefence = null;
			return null;
		}
		Vector3 defenceSearchPos = _unit.transform.position;
		Defence lastDefence = null; //搜索到的塔
		Defence curDefence = null;
		unitLastDefence.TryGetValue(_unit, out lastDefence);
		// Always false here, so this search does not depend on the isAdvantage field.
		bool isAdvantage = false;
		Defence nextDefence = DefenceManager.Instance.FindNearDefence(defenceSearchPos, aiSite, isAdvantage, true, lastDefence);
		
		// If the nearest defence is the one the unit already targets, the search repeats from that
		// defence's position so that the unit moves on past it.
		if (unitCurDefence.TryGetValue(_unit, out curDefence) && curDefence != null &&
			nextDefence != null && curDefence == nextDefence) {
			defenceSearchPos = nextDefence.transform.position;
			nextDefence = DefenceManager.Instance.FindNearDefence(defenceSearchPos, aiSite, isAdvantage, true, lastDefence);
		}
		_curDefence = curDefence;
		return nextDefence;
	}
	
	/// <summary>
	/// Shifts the group's records: the old target becomes the last defence and the new one becomes
	/// current.
	/// </summary>
	private void UpdateDefenceRecord(MovableUnit _unit, Defence _curDefence, Defence _nextDefence) {
		List<BasicUnit> groupMembers = GroupManager.Instance.GetGroupMemember(_unit);
		for (int i=0; i<groupMembers.Count; i++) {
			if (groupMembers[i] is MovableUnit) {
				unitCurDefence[(MovableUnit)groupMembers[i]] = _nextDefence;
				unitLastDefence[(MovableUnit)groupMembers[i]] = _curDefence;
			}
		}
	}
	#endregion

	#region Move Logic
	private void LeaderMoveToNextDefence(MovableUnit _unit) {
		// Grouped non-leaders are left to follow; leaders and ungrouped units (GroupID below 0)
		// move.
		if (_unit.GroupID >= 0 && _unit.Index != 0) {
			return;
		}
		MoveToNextDefence(_unit);
	}

	/// <summary>
	/// A camp found between the unit and the next defence's centre takes priority over the defence.
	/// The defence record is updated only when the defence itself is the destination. With no
	/// defence found, the group is marked denfense where it stands.
	/// </summary>
	private void MoveToNextDefence(MovableUnit _unit) {
		Vector3 herePoint = _unit.transform.position;
		Defence curDefence;
		Defence nextDefence = GetUnitNextDefence(_unit,aiSite,out curDefence);
		if (nextDefence != null) {
			MiddleBornPoint grabPoint = null;
			if (BornPointMgr.Exsits) {
				grabPoint = BornPointMgr.Instance.SearchCampToGrab(
					false,
					herePoint,
					nextDefence.Center,
					null,
					false);
			}
			
			int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
			
			Vector3 nextPoint = herePoint;
			if (grabPoint != null) {
				nextPoint = grabPoint.GetNearbyStandPoint(aiSite);
			} else {
				nextPoint = nextDefence.GetSuitablePoint(nextDefence.GetRandomPoint());
				UpdateDefenceRecord(_unit, curDefence, nextDefence);
			}
			List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(herePoint, nextPoint, ignoreObsType);
			GroupManager.Instance.SetPathPoints(_unit, pathPoints.ToArray());
		} else {
			SetUnitGroupRS(_unit, _unit.transform.position, RobotStateType.denfense);
		}
	}

	/// <summary>
	/// Returns null when BornPointMgr does not exist or its base point for true is null.
	/// </summary>
	private MiddleBornPoint SearchCamp(Vector3 _herePoint) {
		MiddleBornPoint grabPoint = null;
		if (BornPointMgr.Exsits) {
			Transform battleBornPot = BornPointMgr.Instance.GetOriBornPoint(true);
			if (battleBornPot != null) {
				Vector3 battleBornPos = battleBornPot.position;
				grabPoint = BornPointMgr.Instance.SearchCampToGrab(false,
																   _herePoint,
																   battleBornPos,
																   null,
																   true);
			}
		}
		return grabPoint;
	}

	/// <summary>
	/// Sends the unit's group to a stand point near the camp and marks it grab, with its current
	/// position as lastCmdPosition.
	/// </summary>
	private void UnitToGrabCamp(MovableUnit _unit, MiddleBornPoint _camp) {
		Vector3 herePoint = _unit.transform.position;
		Vector3 nextPoint = _camp.GetNearbyStandPoint(aiSite);
		int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
		List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(herePoint, nextPoint, ignoreObsType);
		GroupManager.Instance.SetPathPoints(_unit, pathPoints.ToArray());
		SetUnitGroupRS(_unit, _unit.transform.position, RobotStateType.grab);
	}

	/// <summary>
	/// Marks the group as assault, then sends it along the path that DirectionPath builds from the
	/// site and assault direction for side false.
	/// </summary>
	private void Assult(MovableUnit _unit) {
		SetUnitGroupRS(_unit, _unit.transform.position, RobotStateType.assult);
		int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
		List<Vector3> pathPoints = ObstacleManager.Instance.DirectionPath(_unit.transform.position,
		                            BattleManager.Inst.GetBattleSite(false),
		                            BattleManager.Inst.GetAssultDirection(false),
		                            ignoreObsType);
		GroupManager.Instance.SetPathPoints(_unit, pathPoints.ToArray());
	}
	
	/// <summary>
	/// All three modes give 800, which is squared to 640000 for the sqrMagnitude test with z
	/// ignored. lastAssistTime is set first, so the 10-second limit starts even if no unit
	/// responds.
	/// </summary>
	private void Assist(Vector3 _enemyPoint,Vector3 _friendPoint) {
		lastAssistTime = Time.time;
		int assistDis = 0;
		switch (robotMode) {
			case RobotType.normal:
				assistDis = 800;
				break;
			case RobotType.defense:
				assistDis = 800;
				break;
			case RobotType.attack:
				assistDis = 800;
				break;
		}
		assistDis *= assistDis;
		Vector3 disVec = Vector3.zero;
		Dictionary<string, BasicUnit> unitPool = UnitManager2D.Instance.ObjectPoolB;
		foreach (BasicUnit unit in unitPool.Values) {
			if (unit == null || unit.ManualSetted || DataUtil.IsSupport(unit.UnitCode)) continue;
			
			if (unit is MovableUnit) {
				Vector3 selfPos = unit.transform.position;
				disVec = selfPos - _friendPoint;
				disVec.z = 0;
				if (disVec.sqrMagnitude > assistDis) continue;
				
				MovableUnit movUnit = (MovableUnit)unit;
				RobotState rs = GetRobotState(movUnit);
				// Only units in denfense, grab or retreat respond. Those idle in formation switch
				// to strikeBack, and all of them are pathed to the enemy's x, keeping their own y.
				switch (rs.stateType) {
					case RobotStateType.denfense:
					case RobotStateType.grab:
					case RobotStateType.retreat:
						if (movUnit.CurState == UnitState.InFormation) {
							SetUnitGroupRS(movUnit, movUnit.transform.position, RobotStateType.strikeBack);
						}
						int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(movUnit.UnitCode);
						Vector3 nextPoint = selfPos;
						nextPoint.x = _enemyPoint.x;
						nextPoint = ObstacleManager.Instance.FindValidPoint(nextPoint, ignoreObsType, BattleManager.Inst.GetBattleSite(true));
						List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(selfPos, nextPoint, ignoreObsType);
						GroupManager.Instance.SetPathPoints(movUnit, pathPoints.ToArray());
						break;
				}
			}
		}
	}

	/// <summary>
	/// Grouped non-leaders return early. Otherwise the target is a random x inside the near strip
	/// at the unit's current y.
	/// </summary>
	private void MoveToNearArea(MovableUnit _unit) {
		if (_unit.GroupID >= 0 && _unit.Index != 0) {
			return;
		}
		Vector3 herePoint = _unit.transform.position;
		Vector3 nextPoint = herePoint;
		nextPoint.x = GetRandomNearAreaX();
		int ignoreObsType = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
		nextPoint = ObstacleManager.Instance.FindValidPoint(nextPoint, ignoreObsType, (int)aiSite == 0 ? BattleSite.Right : BattleSite.Left);
		List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(herePoint, nextPoint, ignoreObsType);
		GroupManager.Instance.SetPathPoints(_unit, pathPoints.ToArray());
	}
	#endregion

	#region Area Config
	/// <summary>
	/// Example with road bounds −2000 and 2000: middleFieldX is 0. The near strip is −1700 to −1000
	/// for site 0, or 1000 to 1700 otherwise, that is, 300 in from the edge to a quarter of the
	/// road.
	/// </summary>
	private void ConfigNearArea() {
		float roadLeftX = RoadManager.LeftBound;
		float roadRightX = RoadManager.RightBound;
		middleFieldX = (roadLeftX + roadRightX) * 0.5f;
		if ((int)aiSite == 0) {//前线为左侧
			nearAreaLeftX = roadLeftX + 300f;
			nearAreaRightX = roadLeftX + (roadRightX - roadLeftX) * 0.25f;
		} else {
			nearAreaLeftX = roadRightX - (roadRightX - roadLeftX) * 0.25f;
			nearAreaRightX = roadRightX - 300f;
		}
	}

	private float GetRandomNearAreaX() {
		return Random.Range(nearAreaLeftX, nearAreaRightX);
	}

	/// <summary>
	/// Only the inner edge of the strip is compared, so anything beyond it toward the road end
	/// counts as near.
	/// </summary>
	private bool IsNearArea(Vector3 _point) {
		bool isNear = false;
		if ((int)aiSite == 0) {//前线为左侧
			isNear = _point.x < nearAreaRightX;
		} else {
			isNear = _point.x > nearAreaLeftX;
		}
		return isNear;
	}
	#endregion

	#region Event
	/// <summary>
	/// Ignores side A, manually set and airforce units. Movable units assault almost at once after
	/// the general assault, or take first-wave positions before it.
	/// </summary>
	private void UnitStarted(BasicUnit _unit) {
		if (_unit.IsA) return;
		if (_unit.ManualSetted) return;
		if (_unit.Category == ArmyCategory.AIRFORCE)
			return;
		MovableUnit movUnit = null;
		if (_unit is MovableUnit) {
			movUnit = (MovableUnit)_unit;
			if (isUnitsAssult) {
				StartCoroutine(AssultDelay(movUnit, 0.01f));
			} else {
				StartCoroutine(FirstWaveFindPositions(movUnit));
			}
		}
	}

	/// <summary>
	/// 一齐进攻
	/// </summary>
	/// <returns>The units assult.</returns>
	private IEnumerator AllUnitsAssult()
	{
		// Waits until the global state reaches GOING.
		while (!GlobalStateKeeper.Instance.IsInState(EvtMask.GOING)) {
			yield return null;
		}
		
		//随机进攻时间为30-120s之间
		int randomTime = UnityEngine.Random.Range(30, 121);
		if(FightTimeKeeper.Inst.TotalFightTime > 3f) //如果不是第一次进入 就不一齐进攻
		   randomTime = 0;

		float passTime = 0;
		while (passTime < randomTime) {
			passTime += Time.deltaTime;
			
			// After 30 s, B may attack early. Example: 15 B units against 10 A units gives 15 >
			// 14, so the wait ends.
			if(passTime > 30) //超过30秒 则直接进攻
			{
				if(UnitManager2D.Instance.UnitListB.Count > UnitManager2D.Instance.UnitListA.Count + 4)
				{
					break;
				}
			}
			yield return null;
		}
		
		// The flag is set before stopping RandomMove; RandomMove also checks it at the top of each
		// pass.
		isUnitsAssult = true;
		StopCoroutine("RandomMove");
	
		// A random B unit's x splits the army. Units on the enemy's side of it assault now; the
		// rest wait 2 or 4 s. If list B is empty, the loop below does nothing.
		float rushBound = 0;
		if(UnitManager2D.Instance.UnitListB.Count > 0)
		{
			BasicUnit randomUnit = UnitManager2D.Instance.UnitListB[UnityEngine.Random.Range(0, UnitManager2D.Instance.UnitListB.Count)];
			rushBound = randomUnit.transform.position.x;
		}
		foreach (BasicUnit basicUnit in UnitManager2D.Instance.UnitListB) {
			// The camp-grab soldier is left alone; AfterGrabCamp sends it to assault later.
			if (basicUnit is MovableUnit && basicUnit != firstGrabCampUnit) {
				bool assultImmediatly = false;
				if( BattleManager.Inst.GetBattleSite(true) == BattleSite.Left) //敌人的位置
				{
					if(basicUnit.transform.position.x < rushBound)
					{
						assultImmediatly = true;
					}else
					{
						assultImmediatly = false;
					}
				}else
				{
					if(basicUnit.transform.position.x < rushBound)
					{
						assultImmediatly = false;
					}else
					{
						assultImmediatly = true;
					}
				}
				
				if(assultImmediatly)
				{
					Assult(basicUnit as MovableUnit);
				}else
				{
					//士兵和装甲随机延迟时间进攻
					float randomVal = UnityEngine.Random.value;
					float delayTime = 0;
					if(randomVal <= 0.5f)
						delayTime = 2;
					else
						delayTime = 4;
					StartCoroutine(AssultDelay(basicUnit as MovableUnit,delayTime));
				}
			}
		}
	}

	/// <summary>
	/// Assaults after the given delay in seconds.
	/// </summary>
	private IEnumerator AssultDelay(MovableUnit _unit,float _delay) {
		yield return new WaitForSeconds(_delay);
		Assult(_unit);
	}

	/// <summary>
	/// 一直寻找士兵夺取兵营
	/// </summary>
	/// <returns>The unit get camp.</returns>
	private IEnumerator FindUnitGetCamp()
	{
		// After GOING, it checks every 3 s for six passes (time 0 to 15). Each pass considers only
		// the first soldier found in the last block.
		while (!GlobalStateKeeper.Instance.IsInState(EvtMask.GOING)) {
			yield return null;
		}
		int time = 0;
		while (time <= 15) {
			yield return new WaitForSeconds(3);
			if (firstGrabCampUnit == null) {
				List<BasicUnit> blockUnits = GetLastBlockUnits();
				foreach (BasicUnit bu in blockUnits) {
					if (bu.Category == ArmyCategory.SOLDIERS) {
						if (firstCamp == null) {
							firstCamp = SearchCamp(bu.transform.position);
						}
						// The unit is assigned only while the cached camp's state is NOC.
						if (firstCamp != null && firstCamp.CurrentState == MBPSTATE.NOC) {
							firstGrabCampUnit = (MovableUnit)bu;
							UnitToGrabCamp(firstGrabCampUnit, firstCamp);
						}
						break;
					}
				}
			}
			time += 3;
		}
	}

	/// <summary>
	/// 建好塔后是否再冲锋
	/// </summary>
	/// <param name="isA">If set to <c>true</c> is a.</param>
	private void BuildTower(bool isA)
	{
		// Only a false flag from the BuildTower message releases the camp unit.
		if (!isA)
			AfterGrabCamp();
	}

	private void AfterGrabCamp() {
		// The camp unit joins the assault if it has already begun. It is released either way, so
		// FindUnitGetCamp and GetLastBlockUnits may use it again.
		if (firstGrabCampUnit != null) {
			if (isUnitsAssult) {
				Assult(firstGrabCampUnit);
			}
			firstGrabCampUnit = null;
		}
	}

	private IEnumerator FirstWaveFindPositions(MovableUnit _unit) {
		// Short delay, then a wait for GOING, before the unit is placed.
		yield return new WaitForSeconds(0.01f);
		while (!GlobalStateKeeper.Instance.IsInState(EvtMask.GOING)) {
			yield return null;
		}
		BlockBean blockBean = null;
		// The right site uses the last terrain block and the left site uses the first.
		if (aiSite == BattleSite.Right) {
			blockBean = TerrainManager.inst.blockBeans[TerrainManager.inst.blockBeans.Length - 1];
		} else {
			blockBean = TerrainManager.inst.blockBeans[0];
		}
		List<Vector3> posList = new List<Vector3>();
		if (_unit.Category == ArmyCategory.SOLDIERS) {
			posList = blockBean.soilderPositions;
		} else if (_unit.Category == ArmyCategory.ARMOR) {
			posList = blockBean.armorPositions;
		}
		// Units that are neither soldiers nor armor, or blocks with no positions, assault
		// directly.
		if (posList.Count <= 0) {
			Assult(_unit);
			yield break;
		}
		Vector3 tarPoint = posList[Random.Range(0, posList.Count)];
		// Scatters the target within a 400-unit circle around a random preset point, then snaps it
		// to a valid point for aiSite.
		Vector2 randomCircle = Random.insideUnitCircle * 400;
		tarPoint.x += randomCircle.x;
		tarPoint.y += randomCircle.y;
		int ignoreObstcle = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
		tarPoint = ObstacleManager.Instance.FindValidPoint(tarPoint, ignoreObstcle, aiSite);
		List<Vector3> _pathPoints = ObstacleManager.Instance.FindPath(_unit.transform.position, tarPoint, ignoreObstcle);
		GroupManager.Instance.SetPathPoints(_unit, _pathPoints.ToArray());
	}

	/// <summary>
	/// Movable B units inside the last block, excluding the current camp-grab unit.
	/// </summary>
	private List<BasicUnit> GetLastBlockUnits() {
		List<BasicUnit> blueUnits = UnitManager2D.Instance.UnitListB;
		List<BasicUnit> lastBlockUnits = new List<BasicUnit>();
		foreach (BasicUnit item in blueUnits) {
			if (item is MovableUnit && item != firstGrabCampUnit && IsInLastBlock(item.transform.position)) {
				lastBlockUnits.Add(item);
			}
		}
		return lastBlockUnits;
	}

	private bool IsInLastBlock(Vector3 postion) {
		// Both sites use the last block's startPosition: the right site tests x > start.x, the
		// other tests x < −start.x.
		Vector3 blockPosition = TerrainManager.inst.blockBeans[TerrainManager.inst.blockBeans.Length-1].startPosition;
		if (aiSite == BattleSite.Right) {
			if (postion.x > blockPosition.x) {
				return true;
			}
		} else {
			if (postion.x < -blockPosition.x) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// After 0.01 s, a soldier claims the first camp if no unit holds it (a cached camp qualifies
	/// unless its state is NOTA). Otherwise it defends in the near area with defensePercent chance
	/// (10, 20 or 0), or else grabs toward the next defence. Non-soldiers assault.
	/// </summary>
	private IEnumerator StartFirstMove(MovableUnit _unit) {
		yield return new WaitForSeconds(0.01f);
		if (_unit != null) {
			int defensePercent = 0;
			switch (robotMode) {
				case RobotType.normal:
					defensePercent = ASSIT_INTERVAL;
					break;
				case RobotType.defense:
					defensePercent = 20;
					break;
				case RobotType.attack:
					defensePercent = 0;
					break;
				default:
					defensePercent = 10;
					break;
			}

			if (_unit.Category == ArmyCategory.SOLDIERS) {
				//兵营夺取
				bool toGrabCamp = false;
				if (firstGrabCampUnit == null) {
					if (firstCamp != null) {
						if (firstCamp.CurrentState != MBPSTATE.NOTA) {
							toGrabCamp = true;
						}
					} else {
						firstCamp = SearchCamp(_unit.transform.position);
						if (firstCamp != null) {
							toGrabCamp = true;
						}
					}
				}
				if (toGrabCamp) {
					firstGrabCampUnit = _unit;
					UnitToGrabCamp(_unit, firstCamp);
				} else {
					if (Random.Range(0, 100) < defensePercent) {
						SetUnitGroupRS(_unit, _unit.transform.position, RobotStateType.denfense);
						//往近战区摸去
						MoveToNearArea(_unit);
					} else {
						SetUnitGroupRS(_unit, _unit.transform.position, RobotStateType.grab);
						LeaderMoveToNextDefence(_unit);
					}
				}
			} else {
				Assult(_unit);
			}
		}
	}
	
	/// <summary>
	/// Drops every per-unit record for a destroyed B unit, and frees the camp slot if it held it.
	/// </summary>
	private void OnUnitDestroy(BasicUnit _unit) {
		if (_unit.IsA) return;
		if (_unit is MovableUnit) {
			unitCurDefence.Remove((MovableUnit)_unit);
			unitLastDefence.Remove((MovableUnit)_unit);
			unitStateDic.Remove((MovableUnit)_unit);
			if (firstGrabCampUnit == _unit) {
				firstGrabCampUnit = null;
			}
		}
	}
	
	private void OnDefenceDestroy(Defence _defence) {
		// Keys are collected first because removing entries from a Dictionary while enumerating it
		// throws.
		List<MovableUnit> tmpList = new List<MovableUnit>();
		foreach (var item in unitCurDefence) {
			if (item.Value == _defence) {
				tmpList.Add(item.Key);
			}
		}
		for (int i=0; i<tmpList.Count; i++) {
			unitCurDefence.Remove(tmpList[i]);
		}
		tmpList.Clear();
		foreach (var item in unitLastDefence) {
			if (item.Value == _defence) {
				tmpList.Add(item.Key);
			}
		}
		for (int i=0; i<tmpList.Count; i++) {
			unitLastDefence.Remove(tmpList[i]);
		}
	}
	
	/// <summary>
	/// Any hit on a movable B unit by a non-null attacker refreshes lastPlayerAtkTime. Non-support
	/// attackers trigger Assist at most once per 10 s. Between assists, an idle hit unit moves to
	/// the next defence, through its leader when that leader is a MovableUnit in formation.
	/// </summary>
	private void UnitBeAttack(AttackerInfo2D attackerInfo, BasicUnit sufferer) {
		if (sufferer == null || sufferer.IsA || attackerInfo.attacker == null) return;
		if (sufferer is MovableUnit) {
			lastPlayerAtkTime = Time.time;
			if (!DataUtil.IsSupport(attackerInfo.attacker.UnitCode)) {
				if (Time.time - lastAssistTime > ASSIT_INTERVAL) {
					//支援
					Assist(attackerInfo.attacker.transform.position, sufferer.transform.position);
				} else {
					//撤退
					MovableUnit mSufferer = (MovableUnit)sufferer;
					if (mSufferer.CurState == UnitState.InFormation) {
						BasicUnit leader = GroupManager.Instance.GetGroupLeader(mSufferer);
						if (leader is MovableUnit) {
							MovableUnit leaderMov = (MovableUnit)leader;
							if (leaderMov.CurState == UnitState.InFormation) {
								MoveToNextDefence(leaderMov);
							}
						} else {
							MoveToNextDefence(mSufferer);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 游戏结束
	/// </summary>
	private void OnGameEnd()
	{
		// Destroys only this component, which runs OnDestroy and unhooks all events.
		Destroy(this);
	}
	#endregion

	#region Avoid Support
	private void OnPlayerCreateSupport(string _unitCode, Vector3 _tarPos) {
		if (IsAttacker(_unitCode)) {
			StartCoroutine(AvoidSupportLater(_unitCode, _tarPos));
		}
	}

	private bool IsAttacker(string _unitCode) {
		
		return false; // 兵和治疗兵都是同一种攻击目标
	}

	/// <summary>
	/// After 1 s, collects idle, non-occupying movable B units within 100 units of the target
	/// (10000 squared). It orders them one by one, 0.2–0.5 s apart.
	/// </summary>
	private IEnumerator AvoidSupportLater(string _unitCode, Vector3 _tarPos) {
		yield return new WaitForSeconds(1f);
		int nearSqrtDis = 10000;
		List<MovableUnit> hitRangeUnits = new List<MovableUnit>();
		foreach (BasicUnit unit in UnitManager2D.Instance.ObjectPoolB.Values) {
			if (unit != null && unit.CurState == UnitState.InFormation
			    && !unit.IsOccupying && unit is MovableUnit) {
				Vector3 unitPos = unit.transform.position;
				Vector3 vecDis = unitPos - _tarPos;
				vecDis.z = 0;
				float sqrtDis = vecDis.sqrMagnitude;
				if (sqrtDis < nearSqrtDis) {
					hitRangeUnits.Add((MovableUnit)unit);
				}
			}
		}
		int chooseCnt = 0;
		foreach (MovableUnit movUnit in hitRangeUnits) {
			yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
			// Units destroyed during the waits compare equal to null in Unity and are skipped.
			if (movUnit == null) continue;
			bool isChoosed = false;
			// The first three always dodge; later ones dodge with avoidSupportProb percent.
			if (chooseCnt < 3) {
				isChoosed = true;
			} else {
				if (Random.Range(0, 100) < avoidSupportProb) {
					isChoosed = true;
				}
			}
			if (!isChoosed) continue;
			chooseCnt++;
			Vector3 herePoint = movUnit.transform.position;
			Vector3 tarPoint = herePoint;
			// Moves 70–119 toward the road centre line in y and −20 to 79 in x.
			if (tarPoint.y > RoadManager.RoadCenterY) {
				tarPoint.y -= Random.Range(70, 120);
			} else {
				tarPoint.y += Random.Range(70, 120);
			}
			tarPoint.x += Random.Range(-20, 80);
			int ignoreObstcle = ObstacleManager.Instance.GetIgnoreObstacle(movUnit.UnitCode);
			tarPoint = ObstacleManager.Instance.FindValidPoint(tarPoint, ignoreObstcle, aiSite);
			List<Vector3> pathPoints = ObstacleManager.Instance.FindPath(herePoint, tarPoint, ignoreObstcle);
			GroupManager.Instance.SetPathPoints(movUnit, pathPoints.ToArray());
			//未闪避的返回原来的地方
			if (Random.Range(0, 100) < 50) {
				RobotState rs = GetRobotState(movUnit);
				rs.lastEnterRSTime = Time.time;
				rs.lastCmdPosition = herePoint;
				StartCoroutine(CompletedAvoidSupport(movUnit, herePoint, rs, ASSIT_INTERVAL-4));
			}
		}
	}

	/// <summary>
	/// Returns the unit only if it is still in formation and its dictionary entry is the same
	/// RobotState object that was captured, which fails if the entry was removed and recreated
	/// meanwhile.
	/// </summary>
	private IEnumerator CompletedAvoidSupport(MovableUnit _unit, Vector3 _lastPos,
	                                          RobotState _lastState, int _delay) {
		yield return new WaitForSeconds(_delay);
		if (_unit != null && _unit.CurState == UnitState.InFormation) {
			RobotState rs = GetRobotState(_unit);
			if (rs == _lastState) {
				GotoNearDefenceOrBackToLastPosition(_unit);
			}
		}
	}
	#endregion
}
