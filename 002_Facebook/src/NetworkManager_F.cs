using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Globalization;

public class UnitNetMessageCacheManager
{

    List<UnitMessageData> unitMessageList;

    List<UnitCreateMessageData> unitCreateMessageList;

    private UnitNetMessageCacheManager()
    {
        unitMessageList = new List<UnitMessageData>();
        unitCreateMessageList = new List<UnitCreateMessageData>();

        Messenger.AddListener("GameEndEvent",this.ClearCache);

    }

    static  UnitNetMessageCacheManager _inst = null;

    public static UnitNetMessageCacheManager Instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new UnitNetMessageCacheManager();
            }
            return _inst;

        }
    }


    public void CacheUnitMessage(string _unitID, string _method, string _message, float _timeStamp)
    {
        UnitMessageData data = new UnitMessageData(_unitID, _method, _message, _timeStamp);
        unitMessageList.Add(data);
    }

    public void ReadUnitMessageCache(string _unitID)
    {
        NetworkManager_F _netWork = NetworkManager_F.Instance;

        for (int i = 0; i < unitMessageList.Count; )
        {
            UnitMessageData data = unitMessageList[i];
            if (data._id == _unitID)
            {
                MethodInfo info = _netWork.GetType().GetMethod(data._method);
                info.Invoke(_netWork, new object[] { data._message });
                unitMessageList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    public void CacheUnitCreateMessage(string _rpcMethod, string _messageContent)
    {
        UnitCreateMessageData data = new UnitCreateMessageData(_rpcMethod, _messageContent);

        unitCreateMessageList.Add(data);
    }

    public void ReadAllCreateMessageAfterEnterBattleScene()
    {
        NetworkManager_F _netWork = NetworkManager_F.Instance;
        foreach (UnitCreateMessageData data in unitCreateMessageList)
        {
            MethodInfo info = _netWork.GetType().GetMethod(data.rpcMethod);
            info.Invoke(_netWork, new object[] { data.messageContent });
        }
        unitCreateMessageList.Clear();
    }

    void ClearCache()
    {
        unitMessageList.Clear();
        unitCreateMessageList.Clear();
    }
}

[RequireComponent(typeof(PhotonView))]
public class NetworkManager_F : Photon.MonoBehaviour
{
    bool _awake = false;

    public NetworkManager_F()
	{
	}
 
	static NetworkManager_F _instance = null;

    public double NetWorkTime
    {
        get
        {
            if (GlobalStateKeeper.Instance.IsInState(GlobalState.Local))
            {
                return Time.timeSinceLevelLoad;
            }

            if (GlobalStateKeeper.Instance.IsInState(GlobalState.PHOTON))
            {
                return PhotonNetwork.time;
            }
            return Time.timeSinceLevelLoad;
        }
    }
	public static NetworkManager_F Instance
	{
		get
		{
			if (_instance == null)
			{
                _instance = UnityEngine.Object.FindObjectOfType(typeof(NetworkManager_F)) as NetworkManager_F;
			
				// If it is still null, create a new instance
				if (_instance == null)
				{
                    GameObject obj = new GameObject("NetworkManager_F");
                    _instance = obj.AddComponent<NetworkManager_F>();
				}
                _instance.Awake();
                MyDebug.Debug.Log("_instance.photonView.viewID:" + _instance.photonView.viewID);
			}
            			
			return _instance;
		}
	}

    void Awake()
    {
        if (_awake) return;
        _awake = true;
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }
    void OnDestroy()
    {
        _instance = null;
    }


    public void onRealTimeMessageReceived(string s, string message)
    {
        Hashtable temp = message.hashtableFromJson();
        if (temp["gameObject"].ToString() == gameObject.name)
        {
            string methodName = temp["method"].ToString();
            if (IsRpcMethod(methodName))
            {
                SendMessage(methodName, temp["param"].ToString());
            }
        }
    }

    static bool IsRpcMethod(string methodName)
    {
        foreach (MethodInfo info in typeof(NetworkManager_F).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            if (info.Name == methodName && Attribute.IsDefined(info, typeof(RPC)))
            {
                return true;
            }
        }
        return false;
    }




    public void SendUnitState_StartIdle(BasicUnit _unit)
    {
        string unitName = _unit.gameObject.name;
        string paramStr = unitName + "|" + Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetUnitState_StartIdle", paramStr);
    }

    [RPC]
    public void GetUnitState_StartIdle(string _data)
    {
        string[] msgArr = _data.Split('|');
        string _ID = msgArr[0];
        float _timestamp = float.Parse(msgArr[1], CultureInfo.InvariantCulture);
        BasicUnit _unit;

        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            GeneralUnit _mUnit = (GeneralUnit)_unit;
            if (_mUnit.LastReceivedSynStateTimestamp > _timestamp)
            {
                return;
            }
            _mUnit.LastReceivedSynStateTimestamp = _timestamp;
            _mUnit.StartIdle();
        }
        else if (!UnitManager2D.Instance.IsDestroyed(_ID,false))
        {
           
            UnitNetMessageCacheManager.Instance.CacheUnitMessage(_ID, "GetUnitState_StartIdle", _data, _timestamp);
        }

      
    }

    public void SendUnitState_StartMove(BasicUnit _unit)
    {
        string unitName = _unit.gameObject.name;
        
        string paramStr = unitName + "|" + Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetUnitState_StartMove", paramStr);
    }
    [RPC]
    public void GetUnitState_StartMove(string _data)
    {
        StartCoroutine(_StartMove(_data));
      
    }

    IEnumerator _StartMove(string _data)
    {
        yield return null;
        string[] _dataArr = _data.Split('|');
        string _ID = _dataArr[0];
        float _timestamp = float.Parse(_dataArr[1], CultureInfo.InvariantCulture);

        BasicUnit _unit = null;

        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            GeneralUnit _mUnit = (GeneralUnit)_unit;

            if (_mUnit.LastReceivedSynStateTimestamp <= _timestamp)
            {
                _mUnit.LastReceivedSynStateTimestamp = _timestamp;
                _mUnit.StartMove();
            }

        }
        else if (!UnitManager2D.Instance.IsDestroyed(_ID, false))
        {
            UnitNetMessageCacheManager.Instance.CacheUnitMessage(_ID, "GetUnitState_StartMove", _data, _timestamp);
        }
    }

    public void SendUnitState_StartAttack(BasicUnit _unit, BasicUnit _target)
    {
        if (_target == null)
        {
            return;
        }
        string unitName = _unit.gameObject.name;
        string targetName = _target.gameObject.name;
        Vector3 vec = _unit.transform.position;

        string ret = unitName + "|" + targetName + "|" + vec.x.ToString("F1", CultureInfo.InvariantCulture) + "|" + vec.y.ToString("F1", CultureInfo.InvariantCulture) + "|" + Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetUnitState_StartAttack", ret);
    }

    [RPC]
    public void GetUnitState_StartAttack(string _data)
    {
        string[] msgArr = _data.Split('|');
        
        string _ID = msgArr[0];
        string _tarID = msgArr[1];
        Vector3 vec;
        vec = new Vector3();
        vec.x = float.Parse(msgArr[2], CultureInfo.InvariantCulture);
        vec.y = float.Parse(msgArr[3], CultureInfo.InvariantCulture);
        float _timestamp = float.Parse(msgArr[4], CultureInfo.InvariantCulture);
        BasicUnit _unit = null;
        BasicUnit _targetUnit = null;
        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            if (UnitManager2D.Instance.ObjectPoolA.TryGetValue(_tarID, out _targetUnit))
            {
                GeneralUnit _mUnit = (GeneralUnit)_unit;
                if (_mUnit.LastReceivedSynStateTimestamp > _timestamp)
                {
                    return;
                }
                _mUnit.LastReceivedSynStateTimestamp = _timestamp;
                if (_mUnit is MovableUnit)
                {
                    
                    MovableUnit movUnit = (MovableUnit)_mUnit;
                    movUnit.SetNextWayPoint(vec);
                    movUnit.SetPosition(vec);
                }
                _mUnit.StartAttack(_targetUnit);
            }
        }
        else if (!UnitManager2D.Instance.IsDestroyed(_ID, false))
        {
            UnitNetMessageCacheManager.Instance.CacheUnitMessage(_ID, "GetUnitState_StartAttack", _data, _timestamp);
        }
        
    }

    public void SendUnitSpeed(BasicUnit _unit)
    {
        string unitName = _unit.gameObject.name;
        string paramStr = unitName + "|" + _unit.Speed.ToString(CultureInfo.InvariantCulture) + "|" +Time.realtimeSinceStartup.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetUnitSpeed", paramStr);
    }

    [RPC]
    public void GetUnitSpeed(string _data)
    {
        string[] msgArr = _data.Split('|');

        string _ID = msgArr[0];
        float _speed = float.Parse(msgArr[1], CultureInfo.InvariantCulture);
        float _timestamp = float.Parse(msgArr[2], CultureInfo.InvariantCulture);
        BasicUnit _unit = null;

        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            _unit.NormalSpeed = _speed;
        }
        else if (!UnitManager2D.Instance.IsDestroyed(_ID, false))
        {
            UnitNetMessageCacheManager.Instance.CacheUnitMessage(_ID, "GetUnitSpeed", _data, _timestamp);
        }
    }

    public void SendUnitDestroy(BasicUnit _unit,DestroyType _destroyTye)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        string unitName = _unit.gameObject.name;
        string paramStr = unitName + "|" + _unit.AtkRecord.attackerCode + "|" + (int)_destroyTye;

        if (_unit.IsA)
        {
            SendDestroy_A(paramStr);
        }
        else
        {
            SendDestroy_B(paramStr);
        }
    }

    public void SendDestroy_A(string _data)
    {
       SendMessageToAllPeersReliably("GetDestroy_A", _data);
    }

    [RPC]
    public void GetDestroy_A(string _data)
    {
        string[] dataArr = _data.Split('|');
        string _ID = dataArr[0];
        string _killerName = dataArr[1];
        int _destroyTypeInt = int.Parse(dataArr[2]);
        DestroyType _destroyType = (DestroyType)_destroyTypeInt;
        if (string.IsNullOrEmpty(_killerName))
        {
            _killerName = null;
        }
        BasicUnit _unit = null;
        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            if (_destroyType == DestroyType.Retired)
            {
                _unit.Retired();
            }
            else
            {
                if (_unit.Category == ArmyCategory.ARMOR || _unit.Category == ArmyCategory.SOLDIERS)
                {
                    PlayerCommander2D.Instance.AddKillLeveNum(_unit);
                }
                   
                _unit.ForceDestroy(_killerName);
            }
        }
    }

    public void SendDestroy_B(string _data)
    {
        SendMessageToAllPeersReliably("GetDestroy_B", _data);
    }

    [RPC]
    public void GetDestroy_B(string _data)
    {
        string[] dataArr = _data.Split('|');
        string _ID = dataArr[0];
        string _killerName = dataArr[1];
        int _destroyTypeInt = int.Parse(dataArr[2]);
        DestroyType _destroyType = (DestroyType)_destroyTypeInt;
        if (string.IsNullOrEmpty(_killerName))
        {
            _killerName = null;
        }
        BasicUnit _unit = null;
        if (UnitManager2D.Instance.ObjectPoolA.TryGetValue(_ID, out _unit))
        {
            
            if (_destroyType == DestroyType.Retired)
            {
                _unit.Retired();
            }
            else
            {
                _unit.ForceDestroy(_killerName);
            }
        }
    }

    public void SendCreateUnit(string _unitCode, int _armyLevel, Vector3 _startPos, string _armyUniqueName)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        string _data = _unitCode
            + "|" + _armyLevel
            + "|" + _startPos.x.ToString(CultureInfo.InvariantCulture)
            + "|" + _startPos.y.ToString(CultureInfo.InvariantCulture)
            + "|" + _startPos.z.ToString(CultureInfo.InvariantCulture)
            + "|" + _armyUniqueName;
        SendMessageToAllPeersReliably("GetCreateUnit", _data);
    }

    [RPC]
    public void GetCreateUnit(string _data)
    {
        if (OnlineUserCommander2D.IsExsit)
        {
            OnlineUserCommander2D.Instance.CreateArmyByRemoteData(_data);
        }
        else
        {
            UnitNetMessageCacheManager.Instance.CacheUnitCreateMessage("GetCreateUnit", _data);
        }
    }

    public void SendCreateUnitWithTarPos(string _unitCode,int _armyLevel, Vector3 _startPos,Vector3 _tarPos, string _armyUniqueName)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        string _data = _unitCode
            + "|" + _armyLevel
            + "|" + _startPos.x.ToString(CultureInfo.InvariantCulture)
            + "|" + _startPos.y.ToString(CultureInfo.InvariantCulture)
            + "|" + _startPos.z.ToString(CultureInfo.InvariantCulture)
            + "|" + _tarPos.x.ToString(CultureInfo.InvariantCulture)
            + "|" + _tarPos.y.ToString(CultureInfo.InvariantCulture)
            + "|" + _tarPos.z.ToString(CultureInfo.InvariantCulture)
            + "|" + _armyUniqueName;
        SendMessageToAllPeersReliably("GCUWTP", _data);
    }

    [RPC]
    public void GCUWTP(string _data)
    {
        if (OnlineUserCommander2D.IsExsit)
        {
            OnlineUserCommander2D.Instance.CreateArmyByRemoteDataWithTarPos(_data);
        }
        else
        {
            UnitNetMessageCacheManager.Instance.CacheUnitCreateMessage("GCUWTP", _data);
        }
    }

    public void SendCreateSupportMark(string _unitCode, Vector3 _tarPos)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        string _data = _unitCode
            + "|" + _tarPos.x.ToString(CultureInfo.InvariantCulture)
            + "|" + _tarPos.y.ToString(CultureInfo.InvariantCulture)
            + "|" + _tarPos.z.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetCreateSupportMark", _data);
    }

    [RPC]
    public void GetCreateSupportMark(string _data)
    {
        string[] _strArr = _data.Split('|');
        Vector3 _targetPos = Vector3.zero;
        string _unitCode = _strArr[0];
        _targetPos.x = float.Parse(_strArr[1], CultureInfo.InvariantCulture);
        _targetPos.y = float.Parse(_strArr[2], CultureInfo.InvariantCulture);
        _targetPos.z = float.Parse(_strArr[3], CultureInfo.InvariantCulture);

        ExplosionManager.instance.MakeMarkSmoke(_unitCode, DataUtil.GetVisableZ(_targetPos));
    }

    public void SendCreateMine(string _data)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        SendMessageToAllPeersReliably("GetCreateMine", _data);
    }

    [RPC]
    public void GetCreateMine(string _data)
    {
        MineManager.Inst.GetCreateMineMessage(_data);
    }

    public void SendMineSweep(Mine _mine)
    {
        int _isA = _mine.IsA ? 1 : 0;
        string _data = _isA + "|"+_mine.UniqueID;
        SendMessageToAllPeersReliably("GetMineSweep", _data);
    }

    [RPC]
    public void GetMineSweep(string _data)
    {
        MineManager.Inst.SynMineSweep(_data);
    }



    public void SendTriggerMine(Mine _mine, string _unitID)
    {
        int _isA = _mine.IsA ? 1 : 0;
        string _data = _isA + "|" + _mine.UniqueID + "|" + _unitID;
        SendMessageToAllPeersReliably("GetTriggerMine", _data);
    }

    [RPC]
    public void GetTriggerMine(string _data)
    {
        MineManager.Inst.SynTriggerMine(_data);
    }


    public void SendGameResult(OnlineFightResult _result, float delayTime)
    {
        if (!GlobalStateKeeper.Instance.IsInState(GlobalState.RUNNING))
        {
            return;
        }
        string retStr = ((int)_result).ToString();
        retStr = retStr + "|" + (int)FightingManager.Inst.WaitState + "|" + (int)FightTimeKeeper.Inst.TotalFightTime + "|"+delayTime.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersReliably("GetGameResult", retStr);
    }

    [RPC]
    public void GetGameResult(string _data)
    {
        string[] msgArr = _data.Split('|');
        int _get = int.Parse(msgArr[0]);
        WaitState waitState = (WaitState)(int.Parse(msgArr[1]));
        OnlineFightResult result = (OnlineFightResult)_get;
        int totalFightTime = int.Parse(msgArr[2]);
        MyDebug.Debug.Log("OnlineFightResult >>>" + _data+"        remote waitState :"+waitState+"   totalFightTime :"+totalFightTime+" result:"+result.ToString());
        FightTimeKeeper.Inst.ResetGameTime(totalFightTime);
        float delayTime = float.Parse(msgArr[3], CultureInfo.InvariantCulture);
        switch (waitState)
        {
            case WaitState.Wait:
                FightingManager.Inst.WaitState = WaitState.BeWait;
                break;
            case WaitState.Cancel:
                FightingManager.Inst.WaitState = WaitState.BeCancel;
                break;
        }

        switch (result)
        {
            case OnlineFightResult.Lose:
                FightingManager.Inst.GameWin(delayTime);
                break;
            case OnlineFightResult.Planish:
                FightingManager.Inst.GamePlanish(delayTime);
                break;
            case OnlineFightResult.Win:
                FightingManager.Inst.GameLost(delayTime);
                break;
            case OnlineFightResult.Surrender:
                FightingManager.Inst.EndFight();
                FightingManager.Inst.FinishGameDelay(FightResult.Win, delayTime);
                break;

            default:
                FightingManager.Inst.GamePlanish(delayTime);
                break;
        }
    }

    public void SendNextWayPoint()
    {
        string _data = OnlinePathPointCollector.Inst.CollectNextPointsData()+'^'+NetWorkTime.ToString(CultureInfo.InvariantCulture);
        SendMessageToAllPeersUnreliably("GetNextWayPoint", _data);
    }

    [RPC]
    public void GetNextWayPoint(string _data)
    {
        if (!string.IsNullOrEmpty(_data))
        {
            string[] msgArr = _data.Split('^');
            if (msgArr.Length == 2)
            {
                double time = double.Parse(msgArr[1], CultureInfo.InvariantCulture);
                OnlinePathPointCollector.Inst.DispatchNextPointData(msgArr[0], time);
            }
        }
    }

    public void SendFightingPaused(bool _isPaused)
    {
        string _data = _isPaused ? "1" : "0";
        MyDebug.Debug.Log("SendFightingPaused :" + _data);
        MyDebug.Debug.Log("PhotonNetwork.offlineMode :" + PhotonNetwork.offlineMode + "   PhotonNetwork.connected:" + PhotonNetwork.connected);

            SendMessageToAllPeersReliably("GetFightingPaused", _data);
        }

    [RPC]
    public void GetFightingPaused(string _data)
    {
        bool _paused = _data=="1"?true:false;
        MyDebug.Debug.Log("GetFightingPaused :" + _paused);
        Messenger<bool>.Broadcast("RemoteFightingPaused", _paused);
    }

    public void SendTowerBind(string _unitID, string _bornPointID)
    {
        string _data = _unitID + "|" + _bornPointID;
        SendMessageToAllPeersReliably("GetTowerBind", _data);
    }

    [RPC]
    public void GetTowerBind(string _data)
    {
        string[] dataArr = _data.Split('|');
        string _ID = dataArr[0];
        string _bornPointID = dataArr[1];
        BasicUnit _unit = null;
        MyDebug.Debug.LogWarning(Time.time + "  GetTowerBind >>>" + _data);
        if (UnitManager2D.Instance.ObjectPoolB.TryGetValue(_ID, out _unit))
        {
            OnlineUserCommander2D.Instance.HandleTowerBindData(_unit, _bornPointID);
        }
        else if (!UnitManager2D.Instance.IsDestroyed(_ID, false))
        {
            UnitNetMessageCacheManager.Instance.CacheUnitMessage(_ID, "GetTowerBind", _data, Time.timeSinceLevelLoad);
        }


    }

    void SendMessageToAllPeersReliably(string methodName, string param)
    {
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.Local))
        {
            MethodInfo info = this.GetType().GetMethod(methodName);
            info.Invoke(this, new object[] { param });
            return;
        }
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.PHOTON))
        {
            if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
            {
                photonView.RPC(methodName, PhotonTargets.Others, param);
            }
        }
        else if (GlobalStateKeeper.Instance.IsInState(GlobalState.GAME_CENTER))
        {
#if UNITY_IPHONE
        GameCenterMultiplayerBinding.sendMessageToAllPeers(gameObject.name, methodName, param, true);
#endif
        }
    }

    void SendMessageToAllPeersUnreliably(string methodName, string param)
    {
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.Local))
        {
            MethodInfo info = this.GetType().GetMethod(methodName);
            info.Invoke(this, new object[] { param });
            return;
        }

        if (GlobalStateKeeper.Instance.IsInState(GlobalState.PHOTON))
        {
            if (!PhotonNetwork.offlineMode && PhotonNetwork.connected)
            {
                photonView.RPC(methodName, PhotonTargets.Others, param);
            }
        }
        else if (GlobalStateKeeper.Instance.IsInState(GlobalState.GAME_CENTER))
        {
#if UNITY_IPHONE
        GameCenterMultiplayerBinding.sendMessageToAllPeers(gameObject.name, methodName, param, false);
#endif
        }
    }

    public void SendOnLevelWasLoaded()
    {
        SendMessageToAllPeersReliably("GetOnLevelWasLoaded", string.Empty);
    }

    [RPC]
    public void GetOnLevelWasLoaded(string _data)
    {
        MyDebug.Debug.Log("GetOnLevelWasLoaded<<<<<<");
        Messenger<string>.Broadcast("RemoteLevelLoaded", _data);
    }

	public void SendTestRequest()
	{
		SendMessageToAllPeersReliably("GetTestRequest", Time.time.ToString());
	}
	
	[RPC]
	public void GetTestRequest(string _message)
	{
		string _str = " Request Time :" + _message;
		SendTestResponse(_str);
	}

	public void SendTestResponse(string _message)
	{
		_message = _message + " Remote:" + Time.time;
		SendMessageToAllPeersReliably("GetTestResponse", _message);
	}
	
	[RPC]
	public void GetTestResponse(string _message)
	{
		_message = "Response Time :" + Time.time + _message;
		MyDebug.Debug.Log(_message);
	}

}
