using UnityEngine;
using System.Collections;
using System;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using LantaTo.MiniJSON;
using LantaTo.Ext;

[RequireComponent(typeof(PhotonView))]
public class PhotonNetworkRoomManager2013_3_21_back : Photon.MonoBehaviour
{
    private static PhotonNetworkRoomManager _instance = null;
	public static PhotonNetworkRoomManager inst
	{
		get{
			if( _instance == null )
			{
				_instance = (PhotonNetworkRoomManager)FindObjectOfType(typeof(PhotonNetworkRoomManager));
		
				if( _instance == null )
				{
					Debug.Log("Could not locate a PhotonNetworkRoomManager object. You have to have exactly one PhotonNetworkRoomManager in the scene.");
				}
			}
			
			return _instance;
		}
	}

    [SerializeField]
    private bool robotRoom = false;
    private bool becomeMaster = false;

    public bool isOtherDisconnectInFighting = false;
	
	private VirtualPlayer selfVirtualPlayer;
    private VirtualPlayer otherPlayer;
	
	public VirtualPlayer Myself{
		get{
			if(selfVirtualPlayer == null) {
				selfVirtualPlayer = new VirtualPlayer(Player.Instance);
				selfVirtualPlayer.GenerateRandomMap();
			}
			return selfVirtualPlayer;
		}
	}
	
	public VirtualPlayer OtherPlayer{
		get{return otherPlayer;}
		set{otherPlayer = value;}
	}
	
	private string roomName = "RTT3DRoom";
	
	public string RoomName{
		get{	return roomName;}
		set{	roomName = value;}
	}
	
	public int playerMaxNum = 2; 
	
	private bool connectOffline = false;

    private void Awake()
	{
		DontDestroyOnLoad( this );
	}
	
	private void Start ()
	{
	}
	
	private void OnDestroy()
	{
		_instance = null;
	}
	

    // Using to Lobby
    public enum RoomStatus { Match, Wait };

    public void ConnectToPhoton()
    {
        Debug.Log("Connect to Photon");

        PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;

#if UNITY_IPHONE
		PhotonNetwork.ConnectUsingSettings("exa iOS1.0");
#elif UNITY_ANDROID
        PhotonNetwork.ConnectUsingSettings("exa Android1.0");
#elif UNITY_WP8
        PhotonNetwork.ConnectUsingSettings("exa WP8 1.0");
#elif UNITY_EDITOR
        PhotonNetwork.ConnectUsingSettings("exa dev version 1.0");
#else
		PhotonNetwork.ConnectUsingSettings("exa dev version 1.0    ");
#endif
		PhotonNetwork.playerName = Myself.PlayerName;
		StartCoroutine(ConnectOffline());
    }
	
	IEnumerator ConnectOffline()
	{
		float delayTime = UnityEngine.Random.Range(25, 35f);
		yield return new WaitForSeconds(delayTime);
        Debug.Log("ConnectOffline");
		if(!PhotonNetwork.connected && PvpPageLogic.Exist() && PvpPageLogic.inst.isBringIn) {
            connectOffline = true;
			becomeMaster = true;
            PhotonNetwork.Disconnect();
			OnPhotonPlayerDisconnected(null);
		}
	}
	
	//To Self Player
	private void SetPlayerCustomProperties(int ID)
	{
        RefreshSelfInfo();
		
		Myself.setID(ID.ToString());
		Myself.IsReady = true;
		
        ExitGames.Client.Photon.Hashtable customProps = PhotonNetwork.player.customProperties;	
		if(customProps.ContainsKey("VirtualPlayer"))
		{
			customProps["VirtualPlayer"] = Myself.ToString();
        }	
        else
		{
            customProps.Add("VirtualPlayer", Myself.ToString());
        }
        PhotonNetwork.player.SetCustomProperties(customProps);
	}
	
	public void SetPlayerCustomProperties(string  key, string val)
	{
		ExitGames.Client.Photon.Hashtable customProps = PhotonNetwork.player.customProperties;
        if (customProps.ContainsKey(key))
            customProps[key] = val;
        else
            customProps.Add(key, val);

        PhotonNetwork.player.SetCustomProperties(customProps);
	}

    private void RefreshSelfInfo()
    {
		Player player = Player.Instance;
		if( player != null){			
			Myself.PlayerName = player.UserAlias;
	        Myself.Level = player.Level;
	        Myself.Country = player.Country;
			Myself.RankCredit = player.RankCredit;
		}
        Myself.GenerateRandomMap();
    }
	
	//create room
    public void CreateRoom()
    {
        robotRoom = false;
		
        if (roomProperty.ContainsKey("RoomStatus"))
            roomProperty["RoomStatus"] = RoomStatus.Wait;
        else
            roomProperty.Add("RoomStatus", RoomStatus.Wait);

        if (!roomProperty.ContainsKey("PlayerCurID"))
            roomProperty.Add("PlayerCurID", "0");
			
		if (roomProperty.ContainsKey("OwnerName"))
            roomProperty["OwnerName"] = Player.Instance.UserAlias;
        else
            roomProperty.Add("OwnerName", Player.Instance.UserAlias);
		
		if (roomProperty.ContainsKey("OwnerLevel"))
            roomProperty["OwnerLevel"] = Player.Instance.Level.ToString();
        else
            roomProperty.Add("OwnerLevel", Player.Instance.Level.ToString());
		
		if (roomProperty.ContainsKey("OwnerCountry"))
            roomProperty["OwnerCountry"] = Player.Instance.Country;
        else
            roomProperty.Add("OwnerCountry", Player.Instance.Country);
		
		if (roomProperty.ContainsKey("OwnerHeadQuarterLevel"))
            roomProperty["OwnerHeadQuarterLevel"] = Headquarter.Inst.Level;
        else
            roomProperty.Add("OwnerHeadQuarterLevel", Headquarter.Inst.Level);
		
		if (roomProperty.ContainsKey("RandomSeed"))
            roomProperty["RandomSeed"] = DateTime.Now.Second;
        else
            roomProperty.Add("RandomSeed", DateTime.Now.Second);
		
		roomName = "RTT_Room" + UnityEngine.Random.Range(1, 999999);
		
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joining
            || PhotonNetwork.connectionStateDetailed == PeerState.Joined
            || PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToGameserver)
            return;

        if (PhotonNetwork.room != null)
            return;
		
        PhotonNetwork.CreateRoom(null, true, true, playerMaxNum, roomProperty, listToLobby);
    }

    string[] listToLobby = {"RoomStatus", "PlayerCurID", "OwnerName", "OwnerLevel", "OwnerCountry", "OwnerHeadQuarterLevel", "RandomSeed"};

    ExitGames.Client.Photon.Hashtable roomProperty = new ExitGames.Client.Photon.Hashtable();

    public void JoinRoom(RoomInfo room)
    {
        JoinRoom(room.name);
    }

    private void JoinRoom(string roomName)
    {
        Debug.Log("Join Room");

        if (PhotonNetwork.connectionStateDetailed == PeerState.Joining
            || PhotonNetwork.connectionStateDetailed == PeerState.Joined
            || PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToGameserver)
            return;

        if (PhotonNetwork.room != null)
            return;

        if (roomName == string.Empty)
            return;
		
		PhotonNetwork.JoinRoom(roomName);		
    }
	
	public void JoinRandRoom()
	{
		Debug.Log("Join Rand Room");
		PhotonNetwork.JoinRandomRoom();
	}

    public void LeaveRoom()
    {
       
        StopAllCoroutines();
		photonView.RPC("Remote_LeftRoom", PhotonTargets.Others, new object[] { "I'm leaving ......" });
		otherPlayer = null;
		robotRoom = false;
		PhotonNetwork.LeaveRoom();
    }
	
	public void StartGame(string  levelName)
	{
		if(PhotonNetwork.room != null || connectOffline)
		{
			if(PhotonNetwork.room != null)
				PhotonNetwork.room.open = false;
  
		    StopAllCoroutines();
	        BattleManager.Inst.PrepareNetBattle(GameController.NetworkMode.Photon, true);
			var isRobot = GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
			if(!isRobot)
			{
				photonView.RPC("Remote_StartGame", PhotonTargets.Others, new object[]{levelName});
				PhotonNetwork.SendOutgoingCommands();
			}
			
			Messenger.Broadcast("PayForPvp");
			LoadingUtil._inst.LoadScene(levelName);
		}
	}
	
	public void SetIsReady(bool isReady)
	{
		Myself.IsReady = isReady;
		ExitGames.Client.Photon.Hashtable customProps = PhotonNetwork.player.customProperties;	
		if(customProps.ContainsKey("VirtualPlayer"))
		{
			customProps["VirtualPlayer"] = Myself.ToString();
        }	
        else
		{
            customProps.Add("VirtualPlayer", Myself.ToString());
        }
        PhotonNetwork.player.SetCustomProperties(customProps);	
		
		//BroadCast Remote Players
		photonView.RPC("Remote_Ready", PhotonTargets.All, new object[]{string.Empty});
	}
	
	public void RefreshOtherPlayer()
	{
		Debug.Log("RefreshOtherPlayer<<<");
		
		if(!robotRoom)
		{
		  OtherPlayer = null;
		  foreach(PhotonPlayer ph in PhotonNetwork.playerList) 
		  {
			object d = ph.customProperties["VirtualPlayer"];
			if(d == null)
				continue;
			if(ph != PhotonNetwork.player)
			{
				OtherPlayer = new VirtualPlayer(d.ToString());
				break;
			}
		}
		}
		

		if(OtherPlayer != null)
		{
			PvpPageLogic.inst.SetEnemyInfo(OtherPlayer);
			if(robotRoom && PhotonNetwork.room != null)
				PhotonNetwork.room.open = false;
			if(Myself.IsReady && OtherPlayer.IsReady)
			{
				if(PhotonNetwork.player.isMasterClient || connectOffline)
				{
					PvpPageLogic.inst.StartGame();
				}
			}
		}		
	}
	
	private int GeneratePlayerID()
	{
		//generate proper player id
		
		int ID = 0;
		ExitGames.Client.Photon.Hashtable newProps = PhotonNetwork.room.customProperties;
		if(newProps.ContainsKey("PlayerCurID"))
		{
				ID = int.Parse(newProps["PlayerCurID"].ToString());
				int newNum=ID+1;
				newProps["PlayerCurID"] = newNum.ToString();
				PhotonNetwork.room.SetCustomProperties(newProps);
		}
		
		return ID;
		
	}
	
	IEnumerator TimingSur(float time)
	{
		if(time < 45f)
		{
			while(time > 0)
			{
				yield return new WaitForSeconds(1.0f);
				if(PhotonNetwork.room == null) {
					break;
				}
				time -= 1;
				if( time <= 3 && PhotonNetwork.room != null)
					PhotonNetwork.room.open = false;
			}
			if(time <= 0)
			{
				if(otherPlayer == null){
					RefreshSelfInfo();
					VirtualPlayer vp = CreateRobotPlayer();
					AddVirtualPlayer(vp);
					robotRoom = true;
					GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
				}
				RefreshOtherPlayer();
			}
		}
	}
	
	VirtualPlayer CreateRobotPlayer()
	{
		VirtualPlayer vp = new VirtualPlayer(Myself.ToString());
		vp.PlayerName = RobotDataManager.Inst.GetRandomName();
		int level = Player.Instance.Level + UnityEngine.Random.Range(-3, 4);
		if(level < 1)
		    level = 1;
		else if(level > 90)
			level = 90;
		vp.Level = level;
		if(Time.frameCount % 2 == 0)
			vp.Country = Country.USSR;
		else
			vp.Country = Country.DE;
		vp.setID(Myself.ID + "virtual");
		vp.IsReady = true;
		
		return vp;
	}
	
	public void StartTiming()
	{
		StartCoroutine(TimingSur(UnityEngine.Random.Range(25, 40)));
	}

    void AddVirtualPlayer(VirtualPlayer player)
    {
        otherPlayer = player;
    }
		
	[RPC]
	public void Remote_Ready(string str)
	{
		RefreshOtherPlayer();
	}

    [RPC]
    public void Remote_StartGame(string levelName)
    {
		if(GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_BATTLE)){
			return;	
		}
        BattleManager.Inst.PrepareNetBattle(GameController.NetworkMode.Photon, false);
        Debug.Log("Remote_StartGame: " + levelName);
		

        StopAllCoroutines();

		Messenger.Broadcast("PayForPvp");
		LoadingUtil._inst.LoadScene(levelName);
    }
	
    [RPC]
    private void Remote_JoinedRoom(string str)
    {
		if(robotRoom)
            return;
		
		robotRoom = false;
		GlobalStateKeeper.Instance.ExitState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
		RefreshOtherPlayer();
    }
	
   	[RPC]
    private void Remote_LeftRoom(string str)
    {
		RefreshOtherPlayer();
    }
	
	public void OnConnectedToPhoton()
	{
		Debug.Log("OnConnectedToPhoton<<<");
		
		Reset();
		
		GlobalStateKeeper.Instance.ExitState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
	}
	
	void OnFailedToConnectToPhoton()
	{
		if(connectOffline) {
			return;
		}
		Debug.Log("OnFailedToConnectToPhoton<<<");
		OnDisconnectedFromPhoton();
	}

    void OnJoinedLobby()
    {
		Invoke("CreateOrFindRoom", 3);
    }
	
	void CreateOrFindRoom()
	{
		PvpPageLogic.inst.CreateOrFindRoom();
	}
	
	void OnLeftLobby()
    {
		Debug.Log("On Left Lobby");
    }

    void OnReceivedRoomList()
    {
    }

    void OnReceivedRoomListUpdate()
    {
    }
	
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if(robotRoom){
			//Reject other player
			PhotonNetwork.CloseConnection(player);
						
			return;
		}
		StopAllCoroutines();

        RemotePlayerManager.Inst.SetRemoteConnect(true);
	}
	
	void OnCreatedRoom()
	{
		Debug.Log("OnCreatedRoom<<<<<");
		//Refresh my info
		SetPlayerCustomProperties(GeneratePlayerID());
		
		StopAllCoroutines();
	    StartTiming();
	}
	
	void OnPhotonCreateRoomFailed()
	{
        Debug.LogError("OnPhotonCreateRoomFailed");

	}
	
	void OnPhotonJoinRoomFailed()
	{
        Debug.LogError("OnPhotonJoinRoomFailed");

	}
	
	void OnPhotonMaxCccuReached()
	{
        Debug.LogError("OnPhotonMaxCccuReached");
	}
	
	void OnDisconnectedFromPhoton()
	{
		if(connectOffline) {
			return;
		}
		Debug.Log("OnDisconnectedFromPhoton<<<");
        StopAllCoroutines();
		RemotePlayerManager.Inst.SetRemoteConnect(false);
        if (PvpPageLogic.Exist() && PvpPageLogic.inst.isBringIn)
        {
            MatchFailed();
        }
        if(GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_BATTLE) && !GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_PVP_ROBOT)) {
            OnPhotonPlayerDisconnected(null);
        }
	}

    private void BringOutMessageBox()
    {
        PageController.inst.BringOutMessageBox();
    }

    void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom<<<");
        robotRoom = false;
        if (!PhotonNetwork.player.isMasterClient)
        {
            SetPlayerCustomProperties(GeneratePlayerID());
            RefreshOtherPlayer();
        }

        RemotePlayerManager.Inst.SetRemoteConnect(true);
        photonView.RPC("Remote_JoinedRoom", PhotonTargets.Others, new object[] { "I comming ......"});
    }

    void OnLeftRoom()
    {
    }
	
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log("OnPhotonPlayerDisconnected");
        RemotePlayerManager.Inst.SetRemoteConnect(false);
		bool isBattleField = GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_BATTLE);

		robotRoom = true;
		GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
		if(PhotonNetwork.room != null)
			PhotonNetwork.room.open = false;
		
		if(isBattleField)
		{
			Debug.Log("isBattleField<<<");
			Messenger<bool>.Broadcast("RemoteFightingPaused", false);
            if (GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.STATE_IN_FIGHTING))
            {
                isOtherDisconnectInFighting = true;
                Messenger.Broadcast("SwitchToRobotInFighting");
                PageController.inst.BringInMessageBox(MessageContents.OpponentDisconnected);
                Invoke("BringOutMessageBox", 3.0f);
            }
		}
		
		else if(becomeMaster || PhotonNetwork.player.isMasterClient)
		{
			StopAllCoroutines();
			SetIsReady(true);
			if(otherPlayer == null){
				RefreshSelfInfo();
				VirtualPlayer vp = CreateRobotPlayer();
				AddVirtualPlayer(vp);
				robotRoom = true;
				GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.STATE_IN_PVP_ROBOT);
			}
			RefreshOtherPlayer();
		}
	}
	
	void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if(newMasterClient == PhotonNetwork.player)
		{
		    becomeMaster = true;
		    Debug.Log("OnMasterClientSwitched");
		}
	}
	
	void Reset()
	{
		connectOffline = false;
        isOtherDisconnectInFighting = false;
        robotRoom = false;
        becomeMaster = false;
		OtherPlayer = null;
	}

    public void MatchFailed()
    {
        PageController.inst.ClickFirstMask();
        PageController.inst.ClickSecondMask();
        AlertFor.inst.AlertForNothing("MATCH FAILD", "MATCH FAILD MSG", "OK");
        Messenger.Broadcast("ReturnMoney");
    }
}
