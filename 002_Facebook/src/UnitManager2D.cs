/*
 * Keeps the registry of live units for sides A and B, each held in a name-keyed dictionary and a
 * list, plus sets of killed names and a round-robin list of objects waiting to search for targets.
 * Units register and are queued for searching only while global state 256 holds; RemoveUnit takes
 * them out of these structures and records the name as killed. Each frame in state 32, Update runs
 * part of the search list and then checks debug keys. The component also raises unit events and
 * picks target points for support strikes from side A's units, and is reached through a singleton
 * that finds or creates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitManager2D : MonoBehaviour
{
	//单位状态变化事件
	public static UnitGeneralDelegate UnitStartedEndEvent;
	
	public static UnitGeneralDelegate UnitDestroyEvent;
	public static UnitBeAttackDelegate UnitBeAttackEvent;
	
	//A方所有单位
	private Dictionary<string, BasicUnit> objectPoolA;
	
	//B方所有单位
	private Dictionary<string, BasicUnit> objectPoolB;
	
	private List<BasicUnit> unitListA;
	private List<BasicUnit> unitListB;
	
	//死掉的单位
	private HashSet<string> killedSetA;
	private HashSet<string> killedSetB;
	
	private LinkedList<SearchAble> waitSearchList;
	
	private Transform collectiveA;
	private Transform collectiveB;
    
	public Dictionary<string, BasicUnit>ObjectPoolA {
		get {
			return objectPoolA;
		}
	}
	
	public Dictionary<string, BasicUnit>ObjectPoolB {
		get {
			return objectPoolB;
		}
	}
	
	public List<BasicUnit> UnitListA {
		get {
			return unitListA;
		}
	}
	
	public List<BasicUnit> UnitListB {
		get {
			return unitListB;
		}
	}
	
	private Queue<string> releasedSupportB = new Queue<string>();
	public Queue<string> ReleasedSupportB {
		
		get {
			return this.releasedSupportB;
		}
	}
	
	//判断单位是否已被销毁
	public bool IsDestroyed(string gameObjName, bool isA){
		if(isA){
			return killedSetA.Contains(gameObjName);
		}else{
			return killedSetB.Contains(gameObjName);
		}
	}
	
	//注册单位集合节点
	public void RegisterCollective(Transform _trans, bool _isA){
		if(_isA){
			collectiveA = _trans;
		}else{
			collectiveB = _trans;
		}
	}
	
	//获取单位集合节点，不存在则创建
	public Transform GetCollective(bool _isA){
		Transform collective = null;
		if(_isA){
			collective = collectiveA;
		}else{
			collective = collectiveB;
		}
		
		if(collective == null){
			GameObject obj = new GameObject();
			collective = obj.transform;
			if(_isA){
				obj.name = "UnitCollectiveA";
			}else{
				obj.name = "UnitCollectiveB";
			}
			RegisterCollective(obj.transform, _isA);
		}
		
		return collective;
	}
	
	//从对象池中移除单位
	public void RemoveUnit(BasicUnit _bo){
		// The unit is unregistered and its name kept in its side's killed set, so IsDestroyed
		// answers true for that name until ClearAllUnit.
		string unitName = _bo.gameObject.name;
		
		LogoutInUnitPool(_bo);
		
		if(_bo.IsA){
			killedSetA.Add(unitName);
		}else{
			killedSetB.Add(unitName);
		}
	}
	
	public void ClearAllUnit(){
		// Units are copied into a separate list first because RemoveUnit removes them from the
		// dictionaries being enumerated, which would break the foreach. The killed sets are
		// cleared after the loop because RemoveUnit has just filled them.
		List<BasicUnit> removeUnits = new List<BasicUnit>();
		foreach(BasicUnit _unit in this.objectPoolA.Values){
			removeUnits.Add(_unit);
		}
		foreach(BasicUnit _unit in this.objectPoolB.Values){
			removeUnits.Add(_unit);
		}
		
		foreach(BasicUnit _unit in removeUnits){
			_unit.enabled = false;
			this.RemoveUnit(_unit);
		}
		
		killedSetB.Clear();
		killedSetA.Clear();
		
		waitSearchList.Clear();
		
		objectPoolA.Clear();
		objectPoolB.Clear();
		
		releasedSupportB.Clear();
	}
	
	
	//注册对象管理池
	public void RegisterInUnitPool(BasicUnit _bo){
		if(!GlobalStateKeeper.Instance.IsInState(256)){
			return;
		}
		
		if(_bo.IsA){
			// Dictionary.Add throws if another registered unit of the same side already has this
			// GameObject name.
			objectPoolA.Add(_bo.gameObject.name, _bo);
			this.unitListA.Add(_bo);
		}else {
			objectPoolB.Add(_bo.gameObject.name, _bo); 
			this.unitListB.Add(_bo);
		}
	}
	
	//移除
	void LogoutInUnitPool(BasicUnit _bo){
		string unitName = _bo.gameObject.name;
		
		if(_bo.IsA){
			objectPoolA.Remove(unitName);
			this.unitListA.Remove(_bo);
		}else {
			objectPoolB.Remove(unitName);
			this.unitListB.Remove(_bo);
		}
		
		// LinkedList.Remove takes out the first match only; the Contains check in
		// RegisterInSearchQueue keeps one entry per object.
		waitSearchList.Remove(_bo);
	}
	
	//注册待搜索列表
	public void RegisterInSearchQueue(BasicUnit _bo){
		if(!GlobalStateKeeper.Instance.IsInState(256)){
			return;
		}
		
		if(!waitSearchList.Contains(_bo)){
			waitSearchList.AddLast( _bo);
		}
	}
	
	//注册待搜索列表
	public void RegisterInSearchQueue(SearchAble _searchAble){
		if(!GlobalStateKeeper.Instance.IsInState(256)){
			return;
		}
		
		if(!waitSearchList.Contains(_searchAble)){
			waitSearchList.AddLast(_searchAble);
		}
	}
	
	//运行一轮搜索
	void RunSearchCycle(){
		// Each call handles about a quarter of the list and moves each visited entry to the back,
		// so the next call continues where this one stopped. With 10 entries count is ceil(2.5) =
		// 3; the loop breaks only once tmpCount exceeds count, so up to 4 searches run, and at
		// most 10 entries are visited. Entries that need no search are rotated without counting,
		// and null entries are removed without being re-added.
		int count = Mathf.CeilToInt(waitSearchList.Count * 0.25f);
		int tmpCount = 0;
		int len = waitSearchList.Count;
		
		if(count > 0){
			SearchAble bo = null;
			while(waitSearchList.Count > 0){
				if(tmpCount > count || len < 1){
					break;
				}
				
				len--;
			
				bo = waitSearchList.First.Value;
				waitSearchList.RemoveFirst();
				//无效单位
				if(bo == null){
					continue;
				}
					if(bo.IsNeedSearch()){
						tmpCount ++;
						bo.SearchTarget();

					}
				
				waitSearchList.AddLast(bo);
			}
		}
		
	}
	
		
	void Update(){
		// The search cycle and every debug handler are skipped unless global state 32 holds.
		if(!GlobalStateKeeper.Instance.IsInState(32)){
			return;
		}
		
		this.RunSearchCycle();
		this.TestChangeUnitUpdate();
		this.TestMakeExplosionUpdate();
		this.TestGameEndUpdate();
		this.TestCreateMineUpdate();
		this.TestGetOriginalArmy();
		this.TestFortBlast();
		this.TestRequest();
	}
	
	#region 单例
	private static bool isPlaying = true;
	private static UnitManager2D _instance;
	public static UnitManager2D Instance {
		get {
		    // After OnApplicationQuit, Instance returns whatever is stored, possibly null, and
		    // never searches for or creates a manager.
		    if (!isPlaying) {
		      return _instance;
		    }
		    if(!_instance) {
		      _instance = FindObjectOfType(typeof(UnitManager2D)) as UnitManager2D;
		      if(!_instance) {
		        GameObject obj = new GameObject("UnitManager2D");
		        // AddComponent on an active GameObject already runs Awake, so this call returns
		        // early through _awake and Init runs once.
		        _instance = obj.AddComponent<UnitManager2D>();
		        _instance.Awake();
		      }
		    }
		    return _instance;
		}
	}
	
	bool _awake = false;
	void Awake() {
	    if (_awake) {
	      return;
	    }

	    _awake = true;
	    // A second manager destroys its whole GameObject and leaves the first as the instance.
	    if(_instance != null && this != _instance) {
			Destroy(this.gameObject);
			return;
		}
	    isPlaying = true;
	    _instance = this;
	    _instance.Init();

	}
	
	void OnDestroy() {
	    _instance = null;
	}

	//引擎退出时调用
	void OnApplicationQuit()  {  
		isPlaying = false;
	}
	
	#endregion
	
	//构造函数
	void Init(){
		objectPoolA = new Dictionary<string, BasicUnit>();
		objectPoolB = new Dictionary<string, BasicUnit>();
		
		unitListA = new List<BasicUnit>();
		unitListB = new List<BasicUnit>();
		
		killedSetA = new HashSet<string>();
		killedSetB = new HashSet<string>();
		waitSearchList = new LinkedList<SearchAble>();
		
		// Replaces the queue made by the field initializer, so ReleasedSupportB starts empty after
		// Init.
		releasedSupportB = new Queue<string>();
	}
	
	public void DispatchUnitStartedEnd(BasicUnit _unit){
		if(UnitManager2D.UnitStartedEndEvent != null){
			UnitManager2D.UnitStartedEndEvent(_unit);
		}
	}
	
	public void DispatchUnitDestroy(BasicUnit _bo){
		if(UnitManager2D.UnitDestroyEvent != null){
			UnitManager2D.UnitDestroyEvent(_bo);
		}
	}
	
	//调用释放函数
	public void InternalDestroy(BasicUnit _bo){
		UnitFactory2D.Instance.DestroyUnit(_bo);
	}
	
	public void DispatchUnitBeAttack(AttackerInfo2D attackerInfo, BasicUnit sufferer){
		if(UnitManager2D.UnitBeAttackEvent != null){
			UnitManager2D.UnitBeAttackEvent(attackerInfo, sufferer);
		}
	}
	
	public void AllStopMove(){
		foreach(BasicUnit _unit in objectPoolA.Values){
			// Only GeneralUnit units are idled, and SimpleTank units also stop their sound; other
			// BasicUnit types are left untouched.
			if(_unit is GeneralUnit){
				
				((GeneralUnit)_unit).StartIdle();
				
				if(_unit is SimpleTank){
					((SimpleTank)_unit).StopSound();
				}
			}
		}
		
		foreach(BasicUnit _unit in objectPoolB.Values){
			if(_unit is GeneralUnit){
				((GeneralUnit)_unit).StartIdle();
				
				if(_unit is SimpleTank){
					((SimpleTank)_unit).StopSound();
				}
			}
		}
	}
	
	//是否可能被支援攻击
	private bool CanBeSuppurtAttack(BasicUnit _unit){
		// Rejects missing units, air force units and any code containing "B" or "C", so these
		// never count as support targets.
		if(_unit == null || _unit.transform == null ||
		    _unit.Category == ArmyCategory.AIRFORCE ||
		    //基地单位不能被支援
			_unit.UnitCode.Contains("B") ||
			_unit.UnitCode.Contains("C")
		){
			return false;
		}
		return true;
	}
	
	//获取支援打击的位置（扇形区域的中心）
	public bool GetSuportTarPoint(string _unitCode, out Vector3 _targetPoint ){
		bool isCan = false;
		UnitInitAttr attr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
		// Distances are compared squared; codes containing F2, F4 or F5 use 10000, a radius of
		// 100, instead of the attack distance.
		float dist2 = attr.atkDist * attr.atkDist;
		
		if(_unitCode.Contains("F2") || _unitCode.Contains("F4") ||
		   _unitCode.Contains("F5")){
			dist2 = 10000;
		}
		
		List<Vector3> vectors = new List<Vector3>();
		foreach(BasicUnit _unit in UnitManager2D.Instance.ObjectPoolA.Values){
			
			if(!this.CanBeSuppurtAttack(_unit)){
				continue ;
			}
			
			vectors.Add(_unit.transform.position);
			isCan = true;
		}
		
		_targetPoint = BornPointMgr.Instance.GetOriBornPoint(true).position;
		int mostCount = 0;
		// For each candidate, the candidates within the radius are counted, itself included; the
		// highest count wins, ties going to the larger x. With radius 10 and units at x = 0, 5 and
		// 50 the counts are 2, 2 and 1, so x = 0 is taken, then x = 5 replaces it on the tie. With
		// no candidates the point from GetOriBornPoint(true) stays and false is returned. Cost
		// grows with the square of the unit count.
		foreach(Vector3 v3_1 in vectors){
			int tmpCount = 0;
			foreach(Vector3 v3_2 in vectors){
				Vector3 dir = v3_1 - v3_2;
				if(dir.sqrMagnitude < dist2){
					tmpCount ++;
				}
			}
			if(tmpCount > mostCount){
				_targetPoint = v3_1;
				mostCount = tmpCount;
			}else {
				//相同位置选择x大的设置为目标点
				if(tmpCount == mostCount && v3_1.x > _targetPoint.x){
					_targetPoint = v3_1;
					mostCount = tmpCount;
				}
			}
		}
		return isCan;
	}
	
	//设置为玩家最前方的单位
	public bool GetPlayerFrontPoint(string _unitCode, out Vector3 _targetPoint){
		bool isCan = false;
		_targetPoint =  BornPointMgr.Instance.GetOriBornPoint(true).position;
		BattleSite side = BattleManager.Inst.GetBattleSite(true);
		foreach(BasicUnit _unit in UnitManager2D.Instance.ObjectPoolA.Values){
			if(!this.CanBeSuppurtAttack(_unit)){
				continue;
			}
			
			isCan = true;
			
			// On the left side the largest x wins, otherwise the smallest x; the comparison starts
			// from the born point, so if no unit lies beyond it in that direction the born point
			// is returned while the result is still true.
			if(side == BattleSite.LEFT){
				if(_unit.transform.position.x > _targetPoint.x){
					_targetPoint = _unit.transform.position;
				}
			}else {
				if(_unit.transform.position.x < _targetPoint.x){
					_targetPoint = _unit.transform.position;
				}
			}
			
		}
		
		return isCan;
	}
	
	#region 测试代码
	private BasicUnit DetectBasicUnit(Vector3 detectPositionOnScreen, float range, bool isA){
		if(isA && objectPoolA == null){
			return null;
		}
		
		if(!isA && objectPoolB == null){
			return null;
		}
		
		Dictionary<string, BasicUnit> detectedPool = isA ? objectPoolA : objectPoolB;
		
		BasicUnit findUnit = null;
		foreach(BasicUnit unit in detectedPool.Values)
		{
		 	Vector3 screenPos = unit.transform.position;
			// The 10 is added to the world y before projecting, and z is then matched so only
			// screen x and y distance counts. The first unit within range in dictionary order is
			// returned, not the nearest.
			screenPos.y += 10 ;//方便选择，屏幕像素中心+10
		 	screenPos = Camera.main.WorldToScreenPoint(screenPos);
		 	
		 	//距离
		 	screenPos.z = detectPositionOnScreen.z;
		 	
		 	Vector3 delta = screenPos - detectPositionOnScreen;
		 	if(delta.sqrMagnitude < range * range){
		 		findUnit = unit;
		 		break;
		 	}
		}
		
		return findUnit;
	}
	
	private bool DestroyObjectNearPosition(Vector3 detectPositionOnScreen){
		bool isExist = false;
		float range = 50;

	
		// Side B is checked before side A, so where units of both sides overlap a B unit is
		// chosen.
		BasicUnit deleteUnit = DetectBasicUnit(detectPositionOnScreen, range, false);
		
		if(deleteUnit == null){
			deleteUnit = DetectBasicUnit(detectPositionOnScreen, range, true);
		}
		
		if(deleteUnit != null){
			isExist = true;
			deleteUnit.ForceDestroy("killer");
		}
		
		return isExist;
	}
	
	private void AddObjectHealthNearPosition(Vector3 detectPositionOnScreen){
		float range = 50;
		
		BasicUnit unit = DetectBasicUnit(detectPositionOnScreen, range, false);
		
		if(unit == null){
			unit = DetectBasicUnit(detectPositionOnScreen, range, true);
		}
		
		if(unit != null){
			// A unit at zero health is first set to 1, so doubling gives 2 instead of staying 0.
			if(unit.Health == 0){
				unit.Health = 1;
			}
		
			unit.Health *= 2;
		}
	}
	
	private void ReduceObjectHealthNearPOsition(Vector3 detectPositionOnScreen){
		float range = 50;
		
		BasicUnit unit = DetectBasicUnit(detectPositionOnScreen, range, false);
		
		if(unit == null){
			unit = DetectBasicUnit(detectPositionOnScreen, range, true);
		}
		
		if(unit != null){
			// Deals a quarter of the current health, e.g. 40 damage to a unit at 160.
			unit.BeAttack(unit.Health * 0.25f, "default");
		}
	}

	#endregion


	#region 测试代码
	private void TestChangeUnitUpdate(){
		
		if(Input.GetKeyDown(KeyCode.K)){
			this.DestroyObjectNearPosition(Input.mousePosition);
		}
		
		if(Input.GetKeyDown(KeyCode.H)){
			this.AddObjectHealthNearPosition(Input.mousePosition);
		}
		
			
		if(Input.GetKeyDown(KeyCode.L)){
			this.ReduceObjectHealthNearPOsition(Input.mousePosition);
		}
		
	}

	//测试爆炸特效
	private void TestMakeExplosionUpdate(){
		// Alpha1 must be held while the letter key is pressed; the mouse point is flattened to z =
		// 0.
		if(Input.GetKey(KeyCode.Alpha1) ){
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			pos.z = 0;
			if(Input.GetKeyDown(KeyCode.A) ){
				ExplosionManager.instance.MakeExpEffect(ExplosionType.BZA, pos, Quaternion.identity, 1.0f);
			}
			if(Input.GetKeyDown(KeyCode.B)){
				ExplosionManager.instance.MakeExpEffect(ExplosionType.BZB,pos, Quaternion.identity, 1.0f);
			}
			if(Input.GetKeyDown(KeyCode.D)){
				ExplosionManager.instance.MakeExpEffect(ExplosionType.BZD,pos, Quaternion.identity, 1.0f);
			}
			if(Input.GetKeyDown(KeyCode.E)){
				ExplosionManager.instance.MakeExpEffect(ExplosionType.BZE,pos, Quaternion.identity, 1.0f);
			}
			if(Input.GetKeyDown(KeyCode.F)){
				ExplosionManager.instance.MakeExpEffect(ExplosionType.FSA,pos, Quaternion.identity, 1.0f);
			}	
		}
	}
	
	//测试游戏结束
	void TestGameEndUpdate(){
		if(Input.GetKey(KeyCode.LeftShift)){
			//测试显示胜利界面
			if(Input.GetKeyDown(KeyCode.W)){
				FightingManager.Inst.GameWin();
			}else if(Input.GetKeyDown(KeyCode.L)){
				FightingManager.Inst.GameLost();
			}else if(Input.GetKeyDown(KeyCode.S)){
			}
		}
	}
	
	private void OnSuccess(object result)
	{
		// The type is compared for equality, so only an exact Hashtable passes.
		if(result.GetType() != typeof(Hashtable))
		{
			MyDebug.Debug.LogError("result type error");
			return;
		}
		
		foreach(System.Collections.DictionaryEntry pair in ((Hashtable) result)){
		
    		MyDebug.Debug.Log(pair.Key.ToString() + "        " + pair.Value.ToString());
		}

	}
	//测试地雷
	void TestCreateMineUpdate(){

		if(Input.GetKeyDown(KeyCode.M)){
			Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// M and N create the same mine at the mouse point, differing only in the last
			// argument.
			MineManager.Inst.CreateMine(mouse, Quaternion.identity, 800, false);
		}
		else if(Input.GetKeyDown(KeyCode.N)){
			Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			MineManager.Inst.CreateMine(mouse, Quaternion.identity, 800, true);
		}
	}
	
	void TestGetOriginalArmy(){
		if(Input.GetKeyDown(KeyCode.T)){
			Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Spawns from the pool or a new instance without naming, initialising or registering
			// the unit.
			UnitFactory2D.Instance.GetOriginalArmy("AT1", mouse, Quaternion.identity);
		}
	}
	
	void TestFortBlast(){
		if(Input.GetKeyDown(KeyCode.B)){
			Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mouse.z = 0;
			FragmentManager.instance.BreakFragment("AC1", mouse, Quaternion.identity);
		}
	}
	
	void TestRequest(){
		if(Input.GetKeyDown(KeyCode.Alpha0)){
			NetworkManager_F.Instance.SendTestRequest();
		}
	}
	#endregion
}
