/*
 * Builds unit GameObjects from prefabs and recycles them through pools of inactive objects, one
 * pool per unit code, all reached through one lazily created shared instance. A creation call goes
 * to GetOriginalArmy. It reuses a pooled object if a live one is left; otherwise it resolves a
 * Resources path from the unit's country folder and prefab name, loads the prefab once per unit
 * code and instantiates it. DestroyUnit returns objects to the pool and raises OnUnitRecycle.
 * Local creations are named with the running sequence number and may be reported to the network,
 * while network creations keep the received name and still advance the same counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;		

public class UnitFactory2D
{
	
	private int sequenceID;
	public int SequenceID {
		
		get {
			// Reading the property changes it: each read increments the counter before returning
			// it, so the first read after ResetSequenceID yields 1, the next 2.
			sequenceID ++;
			
			return sequenceID;
		}
	}
	
	public void ResetSequenceID(){
		MyDebug.Debug.Log("ResetSequenceID<<<");
		sequenceID = 0;
	}
	
	public static UnitGeneralDelegate OnUnitRecycle;//卸载单位事件
	
   
	//单例, 只有static变量被初始化才调用构造函数。
    private static UnitFactory2D _inst = null;
 
    public static UnitFactory2D Instance {
        get {
            if (_inst == null) {
                _inst = new UnitFactory2D();
            }
            return _inst;
        }
    }
    private UnitFactory2D ()  {
        countryResourcePath = new Dictionary<Country, string>();
        existPrefab = new Dictionary<string, GameObject>();
		
     	
		countryResourcePath.Add(Country.DE, "Army2D/DE/");
		countryResourcePath.Add(Country.USSR, "Army2D/USSR/");
		
        unitPool = new Dictionary<string, Queue<GameObject>>();
    }
	
	private Dictionary<Country, string> countryResourcePath;
	//keyCode-prefab
	private Dictionary<string, GameObject> existPrefab;
	//一直在场景中存在对象管理池
	private Dictionary<string, Queue<GameObject>> unitPool;	
	
	private string commonPrefabPath = "Army2D/Common/";
	
	//获取单位预制全路径
	private string GetPrefabFullPath(string _unitCode){
		Country country = DataUtil.GetCountryFromUnitCode(_unitCode);
		string path = null;
		string countryDir = null;
		// Both the country folder and the prefab name must be found; on either miss an error is
		// logged and the caller gets a null path.
		if(this.countryResourcePath.TryGetValue(country, out countryDir)){
			string preLeafDir = UnitNameManager.Inst.GetPrefabName(_unitCode);
			if(preLeafDir != null){
				path = countryDir + preLeafDir;
			}else{
        		MyDebug.Debug.LogError(" *******************    load error     " + country + "      " + _unitCode + "        not exist!!"); 
			}
		}else {
        	MyDebug.Debug.LogError(" *******************    load error     " + country + "  prefab Dir not exist"); 
		}
		
		return path;
	}
	
	//获取预制体
	private GameObject GetPrefab(string _unitCode, string _fullPath){
		GameObject prefab = null;
		
		if(_unitCode == null){
			return null;
		}
		// The cache is keyed by unit code, not by path, so the first prefab loaded for a code is
		// reused for every later request of that code.
		if(!existPrefab.TryGetValue(_unitCode, out prefab)){
			
			prefab = (GameObject)Resources.Load(_fullPath); 
			//某些单位可能调用了其他单位
        	if(prefab == null){
				// When the country folder has no such prefab, the same prefab name is tried under
				// the common folder.
				string preLeafDir = UnitNameManager.Inst.GetPrefabName(_unitCode);
				if(preLeafDir != null){
				string path = commonPrefabPath + preLeafDir;
				prefab = (GameObject)Resources.Load(path);
				if(prefab == null){
					MyDebug.Debug.LogError(_unitCode + "   " + path + "       not exsit!!!");
				}
				}
			}
			
			
			// The result is cached even when both loads gave null, so later calls for that code
			// return null from the cache without loading again until ClearUnitPool empties it.
			existPrefab.Add(_unitCode, prefab);
		}
		return prefab;
	}
	
	
	//创建prefab实例
	private GameObject InstantiatePrefab(string _unitCode, string _fullPath, Vector3 _initPos, Quaternion _rot)
	{
	
		GameObject unit = null;

		GameObject prefab = GetPrefab(_unitCode, _fullPath);
		
        if(prefab == null ){
        	MyDebug.Debug.LogError(_fullPath + "             is not exsit !!!" + Time.time); 
		}else{
		
		
			unit =  (GameObject)GameObject.Instantiate(prefab, _initPos, _rot);
		}
		
		return unit;	
	}

	//销毁单位
	public void DestroyUnit(BasicUnit _unit){
		
		Queue<GameObject> queue = null;
		this.unitPool.TryGetValue(_unit.UnitCode, out queue);
		if(queue == null){
			queue = new Queue<GameObject>();
			this.unitPool[_unit.UnitCode] = queue;
		}
		
		
		// Invokes and coroutines are stopped before pooling, so nothing scheduled on the unit runs
		// while it waits inactive; OnUnitRecycle listeners are told last.
		_unit.CancelInvoke();
		_unit.StopAllCoroutines();
		queue.Enqueue(_unit.gameObject);
		_unit.Regression();
		_unit.gameObject.SetActive(false);
		
		if(UnitFactory2D.OnUnitRecycle != null){
			UnitFactory2D.OnUnitRecycle(_unit);
		}
	}
	
	//获取单位初始prefab
	public GameObject GetOriginalArmy(string _unitCode, Vector3 _initPos, Quaternion _rot)
	{
		GameObject instantieObj = null;
		Queue<GameObject> queue = null;
		
		
		this.unitPool.TryGetValue(_unitCode, out queue);
		if(queue != null){

			// Entries that compare equal to null, such as pooled objects destroyed elsewhere, are
			// dequeued and dropped; the loop stops at the first live one. If none is live, a new
			// instance is built below.
			while(queue.Count > 0){
				instantieObj = queue.Dequeue();
				if(instantieObj != null){
					instantieObj.transform.position = _initPos;
					instantieObj.transform.rotation = _rot;
					instantieObj.SetActive(true);
				
					// A reused object has already run Start once, so Start is sent again by
					// message; DontRequireReceiver keeps components without it from raising an
					// error.
					instantieObj.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
					instantieObj.SetActive(true);
					break;
				}
			}
			
		}
		
		if(instantieObj == null){
			instantieObj = NewOriginalArmy(_unitCode, _initPos, _rot);
		}
		
		
        return instantieObj;
	}
	
	//new 单位
	public GameObject NewOriginalArmy(string _unitCode, Vector3 _initPos, Quaternion _rot){
		string path = GetPrefabFullPath(_unitCode);
		
		return InstantiatePrefab(_unitCode, path, _initPos, _rot);
	}
	
	//预制资源，但不使用
      public GameObject PreLoadUnitResource(string _unitCode){
     	// Creates an instance at y = 1000 and recycles it at once, so the prefab is cached and one
     	// inactive object waits in the pool for this code; the object returned is already
     	// inactive.
     	GameObject gameObject = NewOriginalArmy(_unitCode, Vector3.up * 1000, Quaternion.identity);
		if(gameObject != null){
			BasicUnit unit = gameObject.GetComponent<BasicUnit>();
			unit.SetUnitCode(_unitCode);
			this.DestroyUnit(unit);
        }else{
        	MyDebug.Debug.LogError("GetOriginalArmy :" + _unitCode + "   ERROR!  ");
        }
     	
     	return gameObject;
     }
	
	
	//创建一个单位
	public BasicUnit CreateUnit(string _unitCode, bool _isA, int _unitLevel, Vector3 _pos, Quaternion _rot, Vector3 _tarPos)
	{
		
		GameObject gameObject = GetOriginalArmy(_unitCode, _pos, _rot);
		if(gameObject == null){
			MyDebug.Debug.LogError("CreateUnit :" + _unitCode + " ERROR ");
			return null;
		}
		
		gameObject.name = this.SequenceID.ToString();
		
		BasicUnit unit = gameObject.GetComponent<BasicUnit>();
		unit.Init(_unitCode, _isA, _unitLevel, _tarPos);
		
		// The creation is reported only while state 2 holds and state 128 does not, and never for
		// codes containing "C1".
		if(GlobalStateKeeper.Instance.IsInState(2)
			 && ! GlobalStateKeeper.Instance.IsInState(128)
			&& !_unitCode.Contains("C1")
		     	){
			NetworkManager_F.Instance.SendCreateUnitWithTarPos(_unitCode, _unitLevel, _pos, _tarPos, gameObject.name);
		}
		
		return unit;
	}
	
		//创建一个单位
	public BasicUnit CreateUnit(string _unitCode, bool _isA, int _unitLevel, Vector3 _pos, Quaternion _rot)
	{
		
		GameObject gameObject = GetOriginalArmy(_unitCode, _pos, _rot);
		if(gameObject == null){
			MyDebug.Debug.LogError("CreateUnit :" + _unitCode + " ERROR ");
			return null;
		}
		
		gameObject.name = this.SequenceID.ToString();
		
		BasicUnit unit = gameObject.GetComponent<BasicUnit>();
		
		unit.Init(_unitCode, _isA, _unitLevel);
		
		if(GlobalStateKeeper.Instance.IsInState(2) 
		    && !_unitCode.Contains("C1")){ 
			NetworkManager_F.Instance.SendCreateUnit(_unitCode, _unitLevel, _pos, gameObject.name);
		}
		
		return unit;
	}
	
	
	//在网络上对应的单位创建
	public BasicUnit CreateNetUnit(string _unitCode, string _uniqueName, int _unitLevel, Vector3 _initPos){
		if(GlobalStateKeeper.Instance.IsInState(536870912)){
		   	Transform bornPos = BornPointMgr.Instance.GetOriBornPoint(false);
		   	_initPos.x = bornPos.position.x;
		}
		
		
		GameObject gameObject = GetOriginalArmy(_unitCode, _initPos, Quaternion.identity);
		if(gameObject == null){
			MyDebug.Debug.LogError("CreateNetUnit :" + _unitCode + " ERROR ");
			return null;
		}
		
		gameObject.name = _uniqueName;
		
		BasicUnit unit = gameObject.GetComponent<BasicUnit>();
		
		unit.Init(_unitCode, false, _unitLevel);
		
		// Network units advance the counter too, so after local unit "3" and one network unit the
		// next local name is "5".
		this.sequenceID ++;
		//添加进待发射机腹部基础攻击力的单位id
		if(unit.Category == ArmyCategory.AIRFORCE){
			UnitManager2D.Instance.ReleasedSupportB.Enqueue(_unitCode);
		}
		
		return unit;
	}
	
		//在网络上对应的单位创建
	public BasicUnit CreateNetUnit(string _unitCode, string _uniqueName, int _unitLevel, Vector3 _initPos, Vector3 _tarPos){
		if(GlobalStateKeeper.Instance.IsInState(536870912)){
		   	
		   	Transform bornPos = BornPointMgr.Instance.GetOriBornPoint(false);
		   	_initPos.x = bornPos.position.x;
		}
		
		
		GameObject gameObject = GetOriginalArmy(_unitCode, _initPos, Quaternion.identity);
		if(gameObject == null){
			MyDebug.Debug.LogError("CreateNetUnit :" + _unitCode + " ERROR ");
			return null;
		}
		
		gameObject.name = _uniqueName;
		
		BasicUnit unit = gameObject.GetComponent<BasicUnit>();
		unit.Init(_unitCode, false, _unitLevel, _tarPos);
		
		this.sequenceID ++;
		
		if(unit.Category == ArmyCategory.AIRFORCE){
			UnitManager2D.Instance.ReleasedSupportB.Enqueue(_unitCode);
		}
		
		return unit;
	}
	
	/// <summary>
	/// Drops pooled references and cached prefabs only; no GameObject is destroyed, and the next
	/// creation of any code loads its prefab again.
	/// </summary>
	public void ClearUnitPool(){

		foreach(Queue<GameObject> queue in unitPool.Values){
			queue.Clear();
		}
	
		this.unitPool.Clear();
		this.existPrefab.Clear();
	}
	
}
