/*
 * Keeps one persistent player-side commander across scene loads. It spawns the player's units and
 * counts units created and killed by code and level. It also reacts to the static unit events from
 * UnitManager2D. When a player unit finishes starting, the group leader is sent along a path. When
 * a unit dies, the loss is recorded on the right side, feeding the kill tallies, and outside
 * classic mode a player loss can end the game as lost once no armor or soldier units remain.
 * Refresh clears the per-battle counts; OppositeCommander2D calls it on each battle Awake and
 * calls ClearLiveObject when it is destroyed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PlayerCommander2D : MonoBehaviour {
	
	/// <summary>
	/// Incremented in AddKillLeveNum for codes containing "C2" and reset by ClearOldData.
	/// </summary>
	public int killStronghold = 0;

	private int totalUnitExpGain = 0;
	private int totalUnitExpLost = 0;

	public int TotalUnitExpGain{
		get{
			return totalUnitExpGain;
		}
	}

	public int TotalUnitExpLost{
		get{
			return totalUnitExpLost;
		}
	}

	private static PlayerCommander2D _instance;
	/// <summary>
	/// While playing, a missing reference triggers a scene search. After OnApplicationQuit it only
	/// returns the cached field, so no search runs during shutdown.
	/// </summary>
	public static PlayerCommander2D Instance{
		get{
			if( isPlaying ){
				if( _instance == null ){
					_instance = (PlayerCommander2D)FindObjectOfType(typeof(PlayerCommander2D));
				}
				
				return _instance;
			}
			else{
				return _instance;
			}
		}
	}
	
	private static bool isPlaying = true;
	
	/// <summary>
	/// Every unit from the two create methods is added here. Only ClearLiveObject empties it;
	/// ClearOldData does not.
	/// </summary>
	List<BasicUnit> liveObjectList = new List<BasicUnit>();
	Dictionary<string, int> createdData = new Dictionary<string, int>();
	public Dictionary<string, int> CreatedData{
		get{
			return createdData;
		}
	}
	List<UnitKilledInfo> enemyKilledInfo = new List<UnitKilledInfo>();
	List<UnitKilledInfo> teammateKilledInfo = new List<UnitKilledInfo>();
	
	/// <summary>
	/// Maps unit code to level to kill count, for enemy units counted outside PVP.
	/// </summary>
	Dictionary<string, Dictionary<int, int>> killedLevelNumDic = new Dictionary<string, Dictionary<int, int>>();
	public Dictionary<string, Dictionary<int, int>> KilledLevelNumDic{
		get{
			return killedLevelNumDic;
		}
	}

	/// <summary>
	/// Maps unit code to the number of player units of that code that died.
	/// </summary>
	Dictionary<string, int> playerKilledLevelNumDic = new Dictionary<string, int>();
	public Dictionary<string, int> PlayerKilledLevelNumDic{
		get{
			return playerKilledLevelNumDic;
		}
	}

	public Color HealingColor = Color.gray;
	public Color PowerUpColor = Color.red;

	public static bool IsExist(){
		return _instance != null;
	}
	
	/// <summary>
	/// Any later duplicate destroys itself. The first instance is detached from its parent so
	/// DontDestroyOnLoad applies to it, and it ensures a FightingManager sits on the same object.
	/// </summary>
	void Awake(){
		if( _instance != null && _instance != this){
			Destroy (gameObject);
			return;
		}
		else{
			_instance = this;
			transform.parent = null;
			DontDestroyOnLoad( gameObject );
		}

		if( gameObject.GetComponent<FightingManager>()==null ){
			gameObject.AddComponent<FightingManager>();
		}

		Messenger.AddListener( "GameStartEvent", OnGameStart );
		Messenger.AddListener( "GameEndEvent", OnGameEnd );
	}

	void OnDestroy(){
		Messenger.RemoveListener( "GameStartEvent", OnGameStart );
		Messenger.RemoveListener( "GameEndEvent", OnGameEnd );
	}

	void OnApplicationQuit(){
		isPlaying = false;
	}
	
	void Start () {
		// Repeats the duplicate check so that a destroyed copy returns before subscribing to the
		// static unit events.
		if( _instance != null && _instance != this){
			Destroy (gameObject);
			return;
		}

		UnitManager2D.UnitStartedEndEvent += UnitStartedEnd;
		UnitManager2D.UnitDestroyEvent += UnitDestroy;

		ClearOldData();
	}


	//This Func is a must when change to another scene,even back to battle scene
	//it`s really confused this class is a singleton object. 
	//but can`t be removed...
	public void Refresh(){
		ClearOldData();
	}

	/// <summary>
	/// Resets all per-battle counters and tables, but not the live unit list.
	/// </summary>
	void ClearOldData(){
		totalUnitExpGain = 0;
		totalUnitExpLost = 0;
		
		enemyKilledInfo.Clear();
		teammateKilledInfo.Clear();		
		createdData.Clear();
		killedLevelNumDic.Clear();
		playerKilledLevelNumDic.Clear();

		killStronghold = 0;
	}
	
	public void ClearLiveObject(){
		liveObjectList.Clear();
	}
	
	//**Temporary solution~not config-able
	public List<BasicUnit> CreateNormalArmy( string _unitCode, bool isOri = false, int _level = 0 ){
		// The true argument requests a player-side born point, with isOri passed through.
		Vector3 tarPos = BornPointMgr.Instance.GetCreateNormalPoint( true, isOri, _unitCode );
		return CreateNormalArmy( _unitCode, tarPos, _level );
	}

	public List<BasicUnit> CreateNormalArmy( string _unitCode, Vector3 _initPos, int _level = 0 ){

		// Level 0 means the stored unit level when Player.Instance exists and 1 otherwise. For
		// example, _level 0 with a stored level of 4 gives 4, while _level 2 stays 2.
		int level = _level == 0 ? (Player.Instance != null? UnitLevelManager.Inst.GetUnitLevel(_unitCode): 1):_level;

		List<BasicUnit> units = ArmyBuilder.Inst.CreateNormal( true, _unitCode, level, _initPos, InitPointType.Origin );

		// Each spawned unit is counted separately, so a group of three units with the same code
		// adds three to createdData.
		foreach( BasicUnit unit in units ){
			liveObjectList.Add( unit );
			RecordCreateData( unit.UnitCode );
		}

		return units;
	}

	public List<BasicUnit> CreateSupportArmy(  string _unitCode, Vector3 _tarPos, int _level = 0 ){
		int level = _level == 0 ? (Player.Instance != null? UnitLevelManager.Inst.GetUnitLevel(_unitCode): 1):_level;

		List<BasicUnit> units = ArmyBuilder.Inst.CreateSupport( true, _unitCode, level, _tarPos );

		foreach( BasicUnit unit in units ){
			liveObjectList.Add( unit );
			RecordCreateData( unit.UnitCode );
		}
		
		// Announces the code and target point after the units are built and recorded.
		Messenger<string,Vector3>.Broadcast( "PlayerCreateSupport", _unitCode, _tarPos );
		
		return units;
	}

	public void AddKillLeveNum( BasicUnit bu ){

		// Counted before the null and boss checks, so a BOSS unit whose code contains "C2" still
		// increments killStronghold.
		if( bu!=null && bu.UnitCode.Contains("C2") ){
			killStronghold++;
		}


		if( bu==null || bu.Category == ArmyCategory.BOSS )
			return;

		if ( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.BOSSLEVEL ) ) {
			Vector3 pos = bu.transform.position;
			// The reward popup appears only when the position is visible within the 100 margin.
			// Substring(1) drops the first character of the code before the reward lookup.
			if ( ScreenInformation.BattlefieldScreen.IsPointVisable (pos, 100f)) {

				string code = bu.UnitCode.Substring (1);
				int gold = MissionReward.instance.GetUnitReward_gold (code, bu.Level);
				int iron = MissionReward.instance.GetUnitReward_iron (code, bu.Level);
				ExplosionManager.instance.PopUnitReward (pos, gold, iron);
			}

		}
		string _unitCode = bu.UnitCode;
		int _unitLevel = bu.Level;
		
		Messenger<string,int>.Broadcast( "AddKillLevelNum", _unitCode, _unitLevel );
		// For example, the first kill of a code at level 2 stores {2:1}, a second kill at level 2
		// makes it {2:2}, and a kill at level 3 adds {3:1}.
		if( killedLevelNumDic.ContainsKey( _unitCode ) ){
			if( killedLevelNumDic[_unitCode].ContainsKey( _unitLevel ) )
				killedLevelNumDic[_unitCode][_unitLevel] ++;
			else
				killedLevelNumDic[_unitCode].Add( _unitLevel, 1 );
		}
		else
		{
			Dictionary<int,int> levelNumDic = new Dictionary<int, int>();
			levelNumDic.Add( _unitLevel, 1 );
			killedLevelNumDic.Add( _unitCode, levelNumDic );
		}
	}

	public void AddPlayerKillLeveNum( string unitCode ){
		// During the tutorial, air units are not counted.
		if( TutorialMgr.Inst.IsWork ){
			ArmyCategory category = BasicAttrManager.instance.GetUnitCategory (unitCode);
			if( category == ArmyCategory.AIRFORCE )
				return;
		}

		// Codes whose short form, the code without its first character, is not a known unit are
		// skipped, which also keeps Substring safe only for codes of length one or more.
		if (!BasicAttrManager.instance.GetAllUnitShortCode ().Contains (unitCode.Substring (1))) {
			return;
		}

		
		if( playerKilledLevelNumDic.ContainsKey( unitCode ) ){
			playerKilledLevelNumDic[unitCode]++;
		}
		else
		{
			playerKilledLevelNumDic.Add( unitCode, 1 );
		}
	}
	
	void RecordCreateData(string _unitCode){
		string key = _unitCode;
		int createdNum = 1;
		// TryGetValue overwrites the initial 1. An existing count of 2 becomes 3; an absent key is
		// stored as 1.
		if( createdData.TryGetValue( key, out createdNum ) ){
			createdNum ++;
			createdData[key] = createdNum;
		}
		else {
			createdData[key] = 1;
		}
	}
	
	/// <summary>
	/// Uses a linear search for the first entry with that code. An existing entry gains one kill
	/// and takes the latest level; otherwise a new entry is added.
	/// </summary>
	void RecordEnemyKilledInfo( string _unitCode, int _level ){
		bool unitExist = false;
		UnitKilledInfo currentUnit = null;
		foreach( UnitKilledInfo cell in enemyKilledInfo ){
			if( cell.unitCode == _unitCode ){
				unitExist = true;
				currentUnit = cell;
				break;
			}
		}
		if( unitExist ){
			currentUnit.killedNum ++;
			currentUnit.unitLevel = _level;
		}
		else {
			currentUnit = new UnitKilledInfo( _unitCode, _level );
			enemyKilledInfo.Add( currentUnit );
		}
	}
	
	void RecordTeammateKilledInfo( string _unitCode, int _level  ){
		bool unitExist = false;
		UnitKilledInfo currentUnit = null;
		foreach( UnitKilledInfo cell in teammateKilledInfo ){
			if( cell.unitCode == _unitCode ){
				unitExist = true;
				currentUnit = cell;
				break;
			}
		}
		if( unitExist ){
			currentUnit.killedNum ++;
			currentUnit.unitLevel = _level;
		}
		else {
			currentUnit = new UnitKilledInfo( _unitCode, _level );
			teammateKilledInfo.Add( currentUnit );
		}
	}
	
	void OnGameStart(){}
	
	void OnGameEnd(){
		// Cancels every pending Invoke on this behaviour when the game ends.
		CancelInvoke();
	}
	
	void UnitStartedEnd(BasicUnit _unit){
		if( GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.StateType.SANDBOSS) ) {
			return;
		}
		
		if( GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.StateType.DIALOGING) ) {
			return;
		}
		
		// Only side-A movable units that were not set manually are moved automatically.
		if(_unit.IsA && !_unit.ManualSetted && _unit is MovableUnit) {
			MovableUnit mu = (MovableUnit)_unit;
			StartCoroutine(StartMove(mu));
		}
	}
	
	IEnumerator StartMove(MovableUnit _unit) {
		// wait a few milliseconds
		yield return new WaitForSeconds(0.01f);
		
		// Checked again after the short delay, because the unit may have been set manually in the
		// meantime.
		if( !_unit.ManualSetted ){
			// A unit with no group (GroupID < 0) counts as a leader; inside a group, only index 0
			// does.
			bool isRealGroupLeader = _unit.GroupID<0 || (_unit.GroupID>=0&&_unit.Index==0);
			if( isRealGroupLeader ){
				int ignoreObstcle = ObstacleManager.Instance.GetIgnoreObstacle( _unit.UnitCode );
				List<Vector3> path = null;

				if( TutorialMgr.Inst.IsWork ){
					Vector3 tarPoint = Vector3.zero;
					// The tutorial target lies a random 500 to 700 units right of the left road
					// bound, at a random road Y.
					tarPoint.x  = RoadManager.LeftBound + UnityEngine.Random.Range(500,700);
					tarPoint.y = RoadManager.GetRandomY();
					path = ObstacleManager.Instance.FindPath( _unit.transform.position, tarPoint, ignoreObstcle );
				}
				else{
					path = ObstacleManager.Instance.DirectionPath( _unit.transform.position, BattleManager.Inst.GetBattleSite( true ), BattleManager.Inst.GetAssultDirection( true ) ,ignoreObstcle);
				}
				// Applies the path through GroupManager to the leader's unit.
				GroupManager.Instance.SetPathPoints(_unit, path.ToArray());
			}
		}
	}
	
	//**NOTE: Be careful,this static delegate don`t have an unsubscribe opreation!
	void UnitDestroy( BasicUnit _bo ) {
		if( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.MODIFYDATA ) )
			return;
		
		bool isGroupLeader = GroupManager.Instance.IsLastOne( _bo );//!!beacuse units in a group is sequenced in an array...so...IsLastOne(...)
		
		// Player losses are counted only when the last unit of a group dies, rather than for each
		// member.
		if(_bo.IsA) {
			if( isGroupLeader && _bo.DestroyType == DestroyType.DIE ) {
				ExpeditionaryUnitManager.Inst.IncreaseUsedUnit( _bo.UnitCode );
				RecordTeammateKilledInfo( _bo.UnitCode, _bo.Level );
				AddPlayerKillLeveNum( _bo.UnitCode );
				// In classic mode this loss check does not run here.
				if( !GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.CLASSIC ) ){
					//check if should lost !!
					if( !IsPlayerHasUnits() )
						FightingManager.Inst.GameLost( 0f );
				}
			}
		}
		else if( isGroupLeader && _bo.DestroyType == DestroyType.DIE )
		{
			RecordEnemyKilledInfo( _bo.UnitCode, _bo.Level );
			if( !GlobalStateKeeper.Instance.IsPVP() ){
				AddKillLeveNum( _bo );//normal game only
			}
		}
	}
	
	bool IsPlayerHasUnits(){
		// Codes containing "C2" are skipped. Any living armor or soldier unit means the player can
		// still fight.
		foreach(BasicUnit unit in UnitManager2D.Instance.UnitListA){
			if( unit.UnitCode.Contains("C2")){
				continue;
			}
			else if( unit.Category == ArmyCategory.ARMOR || unit.Category == ArmyCategory.SOLDIERS )
			{
				return true;
			}
		}
		
		//double check...
		Dictionary<string, int> canUseUnitNumDic = ExpeditionaryUnitManager.Inst.CanUseUnitNumDic;
		// Units still available to deploy also count. For example, an armor entry with value 1
		// returns true, while every entry at 0 falls through to false.
		foreach ( var pair in canUseUnitNumDic ) {
			ArmyCategory cat = BasicAttrManager.instance.GetUnitCategory( pair.Key.Substring(1) );
			if( cat == ArmyCategory.ARMOR || cat == ArmyCategory.SOLDIERS )
			{
				if( pair.Value > 0 )
					return true;
			}
		}
		
		return false;
	}
	
}
