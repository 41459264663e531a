/*
 * Steers units of the non-A side toward defences. UnitManager2D events trigger a unit's first move
 * when it starts and redirect running groups when they are attacked. Attacks also pull nearby
 * running groups toward the attacker, at most once per interval. A repeating scan sends units that
 * are still running four seconds later onward again. Moves go through MoveToNextDefence, which
 * tracks each unit's current and previous defence in two dictionaries and sets the path for the
 * whole group. Game end destroys the component, and OnDestroy unsubscribes every handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UsefulScripts.GridAugmentation;

public class ActionControl_Normal : MonoBehaviour{
	
	private const int SCAN_IDLE_INTERVAL = 1;
	private const int ASSIST_INTERVAL = 5;
	
	private float lastAssistTime;
	private float sqrAssistRange;
	private BattleSite aiSite;

	/// <summary>
	/// Units that already have a pending _MoveLater coroutine; this keeps ScanIdleUnit from
	/// queueing a second one for the same unit.
	/// </summary>
	private HashSet<MovableUnit> idleUnit = new HashSet<MovableUnit>();
	/// <summary>
	/// Defence each unit is heading to, written for every group member by UpdateDefenceRecord.
	/// </summary>
	private Dictionary<MovableUnit, Defence> unitCurDefence = new Dictionary<MovableUnit, Defence>();
	/// <summary>
	/// Defence each unit was heading to before that; it is passed to FindNearDefence as the last
	/// defence.
	/// </summary>
	private Dictionary<MovableUnit, Defence> unitLastDefence = new Dictionary<MovableUnit, Defence>();
	
	void Awake(){
		UnitManager2D.UnitStartedEndEvent += UnitStarted;
		UnitManager2D.UnitBeAttackEvent += UnitBeAttack;
		UnitManager2D.UnitDestroyEvent += OnUnitDestroy;
		Messenger.AddListener("GameEndEvent", OnGameEnd);
		Defence.DefenceDestroyEvt += OnDefenceDestroy;

		// Backdating by ASSIST_INTERVAL lets the very first attack trigger Assist immediately.
		lastAssistTime = Time.time - ASSIST_INTERVAL;
		// Stored squared so Assist can compare against sqrMagnitude without a square root.
		sqrAssistRange = EtceteraValue.assistRange * EtceteraValue.assistRange;
	}
	
	void Start () {
		aiSite = BattleManager.Inst.GetBattleSite(false);

		// Scans every second, starting one second after Start.
		InvokeRepeating("ScanIdleUnit", SCAN_IDLE_INTERVAL, SCAN_IDLE_INTERVAL);
	}
	
	void OnDestroy(){
		Messenger.RemoveListener("GameEndEvent", OnGameEnd);
		UnitManager2D.UnitStartedEndEvent -= UnitStarted;		
		UnitManager2D.UnitBeAttackEvent -= UnitBeAttack;
		UnitManager2D.UnitDestroyEvent -= OnUnitDestroy;
		Defence.DefenceDestroyEvt -= OnDefenceDestroy;

		idleUnit.Clear();
		unitCurDefence.Clear();
		unitLastDefence.Clear();

		idleUnit = null;
		unitCurDefence = null;
		unitLastDefence = null;
	}
	
	/// <summary>
	/// Only units that are not on side A, not manually set, not support units and movable get an
	/// automatic first move.
	/// </summary>
	void UnitStarted(BasicUnit _unit){		
		if(_unit.IsA){
			return;
		}

		if (_unit.ManualSetted || DataUtil.IsSupport(_unit.UnitCode)) {
			return;
		}
		
		MovableUnit movableUnit = null;
		
		if(_unit is MovableUnit){			
			movableUnit = (MovableUnit)_unit;			
			StartCoroutine(_StartMove(movableUnit));
		}
	}

	private IEnumerator _StartMove(MovableUnit _unit){
		// After the short wait the unit is rechecked, since it may have been destroyed or set
		// manually in the meantime.
		yield return new WaitForSeconds(0.01f);
		
		if(_unit != null && !_unit.ManualSetted){
			LeaderMoveToNextDefence(_unit);
		}
	}
	
	/// <summary>
	/// Air attacks and non-movable sufferers are ignored. If the sufferer and its group leader are
	/// both running, the leader is sent to its next defence and its manual flag is cleared, so
	/// ScanIdleUnit handles it again.
	/// </summary>
	void UnitBeAttack(AttackerInfo2D attackerInfo, BasicUnit sufferer){
		if(sufferer == null || sufferer.IsA || attackerInfo.attacker == null){
			return;
		}
		
		if(attackerInfo.attacker.Category == ArmyCategory.AIRFORCE){
			return;
		}
		
		if(!(sufferer is MovableUnit)){
			return;
		}

		MovableUnit suffererMovableUnit = (MovableUnit)sufferer;
		BasicUnit leaderOfSufferer = GroupManager.Instance.GetGroupLeader(suffererMovableUnit);

		if(sufferer.CurState == UnitState.RUN && leaderOfSufferer is MovableUnit){
			MovableUnit movableUnit = (MovableUnit)leaderOfSufferer;

			if(movableUnit.CurState == UnitState.RUN){
				MoveToNextDefence(movableUnit);

				if(movableUnit.ManualSetted){
					movableUnit.ManualSetted = false;
				}
			}
		}
		
		if(Time.time - lastAssistTime >= ASSIST_INTERVAL){
			Assist(attackerInfo.attacker.transform.position, sufferer.transform.position);
		}
	}
	
	/// <summary>
	/// Each running, non-support unit within assist range of the attacked unit sends its group
	/// leader toward the attacker's x at the unit's own y, snapped to a valid point on the other
	/// battle site. Several members of one group in range each reset that leader's path.
	/// </summary>
	private void Assist(Vector3 _enemyPoint, Vector3 _friendPoint){
		lastAssistTime = Time.time;
		Vector3 distBetween = Vector3.zero;
		Dictionary<string, BasicUnit> objPool = UnitManager2D.Instance.ObjectPoolB;

		foreach (BasicUnit unit in objPool.Values) {
			if (unit == null || DataUtil.IsSupport(unit.UnitCode)) {
				continue;
			}
			
			if (unit.CurState != UnitState.RUN || !(unit is MovableUnit)) {
				continue;
			}

			MovableUnit checkMovableUnit = (MovableUnit)unit;
			BasicUnit leader = GroupManager.Instance.GetGroupLeader(checkMovableUnit);
			
			if (!(leader is MovableUnit)) {
				continue;
			}

			Vector3 checkPosition = unit.transform.position;
			distBetween = checkPosition - _friendPoint;
			distBetween.z = 0f;
			
			// Distance ignores z: with assistRange 3 the limit is 9, so a unit 2 right and 2 up
			// (8) is included.
			if (distBetween.sqrMagnitude > sqrAssistRange) {
				continue;
			}

			MovableUnit leaderMovableUnit = (MovableUnit)leader;
			int ignoreObstacle = ObstacleManager.Instance.GetIgnoreObstacle(leader.UnitCode);
			Vector3 enemyPoint = _enemyPoint;			
			enemyPoint.y = checkPosition.y;
			enemyPoint = ObstacleManager.Instance.FindValidPoint(enemyPoint, ignoreObstacle, BattleManager.Inst.GetBattleSite(true));
			List<Vector3> path = ObstacleManager.Instance.FindPath(checkPosition, enemyPoint, ignoreObstacle);
			GroupManager.Instance.SetPathPoints(leaderMovableUnit, path.ToArray());
		}
	}
	
	void OnUnitDestroy(BasicUnit _unit){
		if(_unit.IsA){
			return;
		}

		if(_unit is MovableUnit){
			unitCurDefence.Remove((MovableUnit)_unit);
			unitLastDefence.Remove((MovableUnit)_unit);
		}
	}
	
	void OnDefenceDestroy(Defence _defence){
		List<MovableUnit> removeList = new List<MovableUnit>();
		
		foreach(KeyValuePair<MovableUnit, Defence> pair in unitCurDefence){
			if(pair.Value == _defence){
				removeList.Add(pair.Key);
			}
		}
		
		for(int i=0; i<removeList.Count; i++){
			unitCurDefence.Remove(removeList[i]);
		}
		
		removeList.Clear();
		
		foreach(KeyValuePair<MovableUnit, Defence> pair in unitLastDefence){
			if(pair.Value == _defence){
				removeList.Add(pair.Key);
			}
		}
		
		for(int i=0; i<removeList.Count; i++){
			unitLastDefence.Remove(removeList[i]);
		}
	}
	
	void OnGameEnd(){
		Destroy(this);
	}
	
	/// <summary>
	/// Finds the defence nearest the unit, passing its last defence to FindNearDefence. If the
	/// result is the defence the unit already heads to, the search repeats from that defence's
	/// position to get the next one. A null unit yields null for both outputs.
	/// </summary>
	private Defence GetUnitNextDefence(MovableUnit _unit, BattleSite _aiSite, out Defence _curDefence){
		if(_unit == null){
			_curDefence = null;
			return null;
		}
		
		Vector3 unitPosition = _unit.transform.position;
		Defence lastDefence = null;
		Defence curDefence = null;
		
		unitLastDefence.TryGetValue(_unit, out lastDefence);
		
		Defence nextDefence = DefenceManager.Instance.FindNearDefence(unitPosition, _aiSite, false, false, lastDefence);
		
		if(unitCurDefence.TryGetValue(_unit, out curDefence)){
			if(nextDefence != null){
				if(curDefence == nextDefence){					
					unitPosition = nextDefence.transform.position;
					nextDefence = DefenceManager.Instance.FindNearDefence(unitPosition, _aiSite, false, false, lastDefence);
				}
			}
		}
		
		_curDefence = curDefence;
		return nextDefence;
	}
	
	/// <summary>
	/// Applies the move to every movable group member: the next defence becomes current and the old
	/// current becomes last.
	/// </summary>
	private void UpdateDefenceRecord(MovableUnit _unit, Defence _curDefence, Defence _nextDefence){
		List<BasicUnit> list = GroupManager.Instance.GetGroupMemember(_unit);
		
		for(int i=0; i<list.Count; i++){
			if(list[i] is MovableUnit){
				unitCurDefence[(MovableUnit)list[i]] = _nextDefence;
				unitLastDefence[(MovableUnit)list[i]] = _curDefence;
			}
		}
	}
	
	private void LeaderMoveToNextDefence(MovableUnit _unit){
		// Grouped units with a nonzero index are skipped, so only leaders and ungrouped units
		// (GroupID below 0) plan moves.
		if(_unit.GroupID >= 0 && _unit.Index != 0){
			return;
		}

		MoveToNextDefence(_unit);
	}
	
	/// <summary>
	/// Only soldiers look for a defence. Other units, and soldiers with no defence found, get a
	/// direction path from GetBattleSite(false) along GetAssultDirection(false). If the AI occupies
	/// a middle born point on the way, the unit goes to a stand point near it and its defence
	/// records stay unchanged. Otherwise it goes to a point inside the defence and the records
	/// advance.
	/// </summary>
	private void MoveToNextDefence(MovableUnit _unit){
		Vector3 unitPoint = _unit.transform.position;
		Defence curDefence = null;
		Defence nextDefence = null;
		
		if (_unit.Category == ArmyCategory.SOLDIERS) {
			nextDefence = GetUnitNextDefence(_unit, aiSite, out curDefence);
		}
		
		if(nextDefence != null){
			MiddleBornPoint middleBornPoint = null;
			
			if(BornPointMgr.Exsits){
				middleBornPoint = BornPointMgr.Instance.SearchCampToGrab(false, unitPoint,
					nextDefence.Center, null, false);
			}
			
			int ignoreObstacle = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
			Vector3 targetPoint = unitPoint;
			
			if(middleBornPoint != null && middleBornPoint.CurrentState == BornPointAbstract.State.OccupyByAI){
				targetPoint = middleBornPoint.GetNearbyStandPoint(aiSite);				
			}
			else{
				targetPoint = nextDefence.GetSuitablePoint(nextDefence.GetRandomPoint());
				UpdateDefenceRecord(_unit, curDefence, nextDefence);
			}
			
			List<Vector3> path = ObstacleManager.Instance.FindPath(unitPoint, targetPoint, ignoreObstacle);
			GroupManager.Instance.SetPathPoints(_unit, path.ToArray());
		}
		else{
			int ignoreObstacle = ObstacleManager.Instance.GetIgnoreObstacle(_unit.UnitCode);
			List<Vector3> path = ObstacleManager.Instance.DirectionPath(
				_unit.transform.position,
				BattleManager.Inst.GetBattleSite(false),
				BattleManager.Inst.GetAssultDirection(false), ignoreObstacle);
			GroupManager.Instance.SetPathPoints(_unit, path.ToArray());
		}
	}
	
	void ScanIdleUnit(){
		Dictionary<string, BasicUnit> objPool = UnitManager2D.Instance.ObjectPoolB;
		
		foreach(BasicUnit unit in objPool.Values){
			// Skips manually set, air and dead units, where dead means health below float.Epsilon.
			if(unit == null || unit.ManualSetted || unit.Category == ArmyCategory.AIRFORCE || unit.Health < float.Epsilon) {
				continue;
			}
			
			if(!(unit is MovableUnit)){
				continue;
			}
			
			MovableUnit movableUnit = (MovableUnit)unit;
			
			if(movableUnit.IsOccupying || movableUnit.CurState != UnitState.RUN || idleUnit.Contains(movableUnit)){
				continue;
			}
			
			idleUnit.Add(movableUnit);
			// The four-second delay means only units still running and alive at that time are
			// redirected.
			StartCoroutine(_MoveLater(movableUnit, 4f));
		}
	}

	private IEnumerator _MoveLater(MovableUnit _unit, float _delay){
		yield return new WaitForSeconds(_delay);

		if(_unit != null && _unit.CurState == UnitState.RUN && _unit.Health > float.Epsilon){
			LeaderMoveToNextDefence(_unit);
		}

		// The unit is removed whether or not it moved, so a later scan can queue it again.
		idleUnit.Remove(_unit);
	}
}
