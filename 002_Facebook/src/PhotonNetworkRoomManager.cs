/*
 * Runs a two-player Photon match for the PvP page, falling back to a robot opponent when no human
 * turns up or the connection fails. ConnectToPhoton connects and starts an offline watchdog. After
 * the lobby is joined, PvpPageLogic is asked to create or find a room. Each side publishes its
 * serialized VirtualPlayer as a player custom property, and RefreshOtherPlayer reads the
 * opponent's copy. Once both are ready, the master (or an offline client) asks the page to start,
 * and StartGame sends Remote_StartGame to the peer. The flags robotRoom, connectOffline and
 * becomeMaster, shared across the callbacks, choose between the human and robot paths, and Reset
 * clears them on each new connect.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Photon;
using UnityEngine;
using Debug = MyDebug.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

[RequireComponent(typeof(PhotonView))]
public class PhotonNetworkRoomManager : Photon.MonoBehaviour
{
	/// <summary>
	/// Cached singleton that inst fills lazily with a scene search; OnDestroy clears it so a later
	/// lookup can find a new instance.
	/// </summary>
	private static PhotonNetworkRoomManager _instance = null;
	public static PhotonNetworkRoomManager inst
	{
		get
		{
			if (_instance == null)
			{
				// Stays null when no instance exists, which is logged, and the next access
				// searches again.
				_instance = FindObjectOfType(typeof(PhotonNetworkRoomManager)) as PhotonNetworkRoomManager;
				if (_instance == null)
				{
					Debug.Log("Could not locate a PhotonNetworkRoomManager object. You have to have exactly one PhotonNetworkRoomManager in the scene.");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set when the opponent drops during the BattleField state and cleared by Reset.
	/// </summary>
	public bool isOtherDisconnectInFighting;
	
	public VirtualPlayer Myself
	{
		get
		{
			// Built once from Player.Instance with a random map; RefreshSelfInfo later updates its
			// fields in place rather than replacing it.
			if(selfVirtualPlayer == null)
			{
				selfVirtualPlayer = new VirtualPlayer(Player.Instance);
				selfVirtualPlayer.GenerateRandomMap();
			}
			return selfVirtualPlayer;
		}
	}
	
	/// <summary>
	/// True when the opponent is a robot: RefreshOtherPlayer then keeps OtherPlayer instead of
	/// rebuilding it from the player list, and joining players are disconnected.
	/// </summary>
	[SerializeField]bool robotRoom = false;
	/// <summary>
	/// Lets this client take the master-only robot path after a master switch or a lost connection.
	/// </summary>
	bool becomeMaster = false;
	
	VirtualPlayer selfVirtualPlayer = null;
	VirtualPlayer otherPlayer = null;
	public VirtualPlayer OtherPlayer
	{
		get
		{
			return otherPlayer;
		}
		set
		{
			otherPlayer = value;
		}
	}
	
	string roomName = "RTT3DRoom";
	public string RoomName
	{
		get
		{
			return roomName;
		}
		set
		{
			roomName = value;
		}
	}
	
	int playerMaxNum = 2;
	
	/// <summary>
	/// Reused across CreateRoom calls, so each key is overwritten when present or added when
	/// absent.
	/// </summary>
	Hashtable roomProperty = new Hashtable();
	
	/// <summary>
	/// CreateRoom addresses these keys by position 0 to 6, so reordering changes which value is
	/// stored under which key; the whole array is also exposed to the lobby.
	/// </summary>
	string[] listToLobby = { "RoomStatus", "PlayerCurID", "OwnerName", "OwnerLevel", "OwnerCountry", "OwnerHeadQuarterLevel", "RandomSeed" };

	void Awake()
	{
		// Keeps the manager alive across the scene load that StartGame triggers.
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start() 
	{
		
	}

	void OnDestroy()
	{
		_instance = null;
	}
	
	/// <summary>
	/// True during a local robot match with no connection; disconnect and failure callbacks then
	/// return early, and StartGame may proceed without a room.
	/// </summary>
	bool connectOffline = false;
	
	/// <summary>
	/// Upper bound on a robot's rank credit, persisted in PlayerPrefs for when the leaderboard is
	/// empty.
	/// </summary>
	int robotMaxRankCredit = 0;

	bool quickRobot;
	
	#region Photon Connect
	public void ConnectToPhoton()
	{
		// Clears the flags from any previous session before reconnecting.
		Reset();
		
		// StartTiming subtracts the time spent since here from the robot wait.
		beginConnectTime = Time.time;
		Debug.Log(Time.time+" Photon >>> Connect to Photon");
		
		PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
		
		//不分不同游戏版本
        PhotonNetwork.ConnectUsingSettings("exa Android1.0");
		
		PhotonNetwork.playerName = Myself.PlayerName;
		
		// Started by name so OnDisconnectedFromPhoton can stop it with
		// StopCoroutine("ConnectOffline").
		StartCoroutine("ConnectOffline");
	}
	
	float beginConnectTime = 0;
	
	IEnumerator ConnectOffline()
	{
		Debug.Log(Time.time+" Photon >>> ConnectOffline");
		// Float overload, so the wait is anywhere from 25 to 35 seconds.
		float delayTime = UnityEngine.Random.Range(25.0F, 35.0F);
		yield return new WaitForSeconds(delayTime);
		// Falls back only if still unconnected, the PvP page is showing and no robot match is
		// already running.
		if(!PhotonNetwork.connected && PvpPageLogic.Exist() && PvpPageLogic.inst.isBringIn && !GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Robot))
		{
			connectOffline = true;
			becomeMaster = true;
			
			// Disconnecting first with connectOffline set makes OnDisconnectedFromPhoton return
			// early; the null call then simulates a lost opponent, and becomeMaster sends it into
			// the robot branch.
			PhotonNetwork.Disconnect();
			OnPhotonPlayerDisconnected(null);
		}
	}
	
	public void CreateRoom()
	{
		robotRoom = false;
		
		if(roomProperty.ContainsKey(listToLobby[0]))
		{
			roomProperty[listToLobby[0]] = RoomStatus.Wait;
		}
		else
		{
			roomProperty.Add(listToLobby[0], RoomStatus.Wait);
		}
		
		// Added only when absent, so the ID counter starts at "0" and is not reset by a repeated
		// call.
		if(!roomProperty.ContainsKey(listToLobby[1]))
		{
			roomProperty.Add(listToLobby[1], "0");
		}
		
		if(roomProperty.ContainsKey(listToLobby[2]))
		{
			roomProperty[listToLobby[2]] = Player.Instance.UserAlias;
		}
		else
		{
			roomProperty.Add(listToLobby[2], Player.Instance.UserAlias);
		}
		
		if(roomProperty.ContainsKey(listToLobby[3]))
		{
			roomProperty[listToLobby[3]] = Player.Instance.Level.ToString();
		}
		else
		{
			roomProperty.Add(listToLobby[3], Player.Instance.Level.ToString());
		}
		
		if(roomProperty.ContainsKey(listToLobby[4]))
		{
			roomProperty[listToLobby[4]] = Player.Instance.Country;
		}
		else
		{
			roomProperty.Add(listToLobby[4], Player.Instance.Country);
		}
		
		if(roomProperty.ContainsKey(listToLobby[5]))
		{
			roomProperty[listToLobby[5]] = Headquarter.Inst.Level;
		}
		else
		{
			roomProperty.Add(listToLobby[5], Headquarter.Inst.Level);
		}
		
		if(roomProperty.ContainsKey(listToLobby[6]))
		{
			// Seed is the current second, 0 to 59.
			roomProperty[listToLobby[6]] = System.DateTime.Now.Second;
		}
		else
		{
			roomProperty.Add(listToLobby[6], System.DateTime.Now.Second);
		}


		// Integer overload gives 1 to 999998; the room itself is created with a null name below.
		roomName = "RTT_Room" + UnityEngine.Random.Range(1, 999999);

		// No new room while joining, joined or already on the game server.
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joining || PhotonNetwork.connectionStateDetailed == PeerState.Joined || PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToGameserver)
			return;
		
		if(PhotonNetwork.room != null)
			return;
		
		// Visible, open room for playerMaxNum players, with the listToLobby keys visible in the
		// lobby.
		PhotonNetwork.CreateRoom(null, true, true, playerMaxNum, roomProperty, listToLobby);
	}
	
	public void StartGame(string levelName)
	{
		// Proceeds in a real room or in offline fallback, where no room exists.
		if (PhotonNetwork.room != null || connectOffline)
		{
			if (PhotonNetwork.room != null)
				PhotonNetwork.room.open = false;
			
			// Stops the robot timer and the offline watchdog so neither swaps in a robot after the
			// start.
			StopAllCoroutines();
			BattleManager.Inst.PrepareNetBattle(GameController.NetworkMode.Photon, true);
			
			bool isRobotState = GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Robot);
			// In robot state there is no remote peer to notify.
			if (!isRobotState)
			{
				photonView.RPC("Remote_StartGame", PhotonTargets.Others, levelName);
				// Flushes the RPC now instead of waiting for the next send cycle, ahead of the
				// scene load.
				PhotonNetwork.SendOutgoingCommands();

			}
			
			Messenger.Broadcast("PayForPvp");
			RobotManager.inst.Init();
			LoadingUtil._inst.LoadScene(levelName);
			
		}
	}
	
	public void JoinRoom(RoomInfo room)
	{
		JoinRoom(room.name);
	}
	
	#region Photon PRC
	[RPC]
	public void Remote_Ready(string str)
	{
		// The peer's readiness changed, so its published VirtualPlayer is read again.
		RefreshOtherPlayer();
	}
	
	[RPC]
	public void Remote_StartGame(string levelName)
	{
		// Ignored if this client is already in a game.
		if (GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Gaming))
			return;
		
		// The receiving side passes false, while StartGame on the sending side passes true.
		BattleManager.Inst.PrepareNetBattle(GameController.NetworkMode.Photon, false);
		
		Debug.Log(Time.time+" Photon >>> Remote_StartGame: "+levelName);
		StopAllCoroutines();
		
		
		Messenger.Broadcast("PayForPvp");
		RobotManager.inst.Init();
		LoadingUtil._inst.LoadScene(levelName);
	}
	
	[RPC]
	void Remote_JoinedRoom(string str)
	{
		// A human arriving after a robot was chosen is ignored; otherwise robot state is left and
		// the joiner is read.
		if(robotRoom == true)
			return;
		robotRoom = false;
		GlobalStateKeeper.Instance.ExitState(GlobalStateKeeper.EGameState.Robot);
		RefreshOtherPlayer();
	}
	#endregion
	
	void UpdatePlayerCustomProperties(int ID)
	{
		// Publishes this client's refreshed, ready VirtualPlayer under "VirtualPlayer", which the
		// other side's RefreshOtherPlayer reads.
		RefreshSelfInfo();
		Myself.setID(ID.ToString());
		Myself.IsReady = true;
		Hashtable propertyToSet = PhotonNetwork.player.customProperties;
		if(propertyToSet.ContainsKey("VirtualPlayer"))
		{
			propertyToSet["VirtualPlayer"] = Myself.ToString();
		}
		else
		{
			propertyToSet.Add("VirtualPlayer", Myself.ToString());
		}
		PhotonNetwork.player.SetCustomProperties(propertyToSet);
	}
	
	void RefreshSelfInfo()
	{
		Player player = Player.Instance;
		if(player != null)
		{
			// Copies only these fields into the existing Myself, keeping its ID and readiness.
			VirtualPlayer virtualPlayer = new VirtualPlayer(player);
			
			Myself.PlayerName = virtualPlayer.PlayerName;
			
			Myself.Level = virtualPlayer.Level;
			
			Myself.Country = virtualPlayer.Country;
			
			Myself.RankCredit = virtualPlayer.RankCredit;
			
			Myself.HeadQuarterLevel = virtualPlayer.HeadQuarterLevel;
		}
		
		Myself.GenerateRandomMap();
	}
	
	/// <summary>
	/// Refuses when a room is already joined or being joined, or when the name is empty.
	/// </summary>
	void JoinRoom(string roomName)
	{
		Debug.Log(Time.time+" Photon >>> Join Room");
		
		if (PhotonNetwork.connectionStateDetailed == PeerState.Joining || PhotonNetwork.connectionStateDetailed == PeerState.Joined || PhotonNetwork.connectionStateDetailed == PeerState.ConnectedToGameserver)
			return;
		
		if(PhotonNetwork.room != null)
			return;
		
		if(roomName == string.Empty)
			return;

		PhotonNetwork.JoinRoom(roomName);
	}
	
	void SetIsReady(bool isReady)
	{
		Myself.IsReady = isReady;
		Hashtable propertyToSet = PhotonNetwork.player.customProperties;
		if(propertyToSet.ContainsKey("VirtualPlayer"))
		{
			propertyToSet["VirtualPlayer"] = Myself.ToString();
		}
		else
		{
			propertyToSet.Add("VirtualPlayer", Myself.ToString());
		}
		PhotonNetwork.player.SetCustomProperties(propertyToSet);
		// Sent to All, this client included, so both sides run RefreshOtherPlayer.
		photonView.RPC("Remote_Ready", PhotonTargets.All, string.Empty);
	}
	
	void RefreshOtherPlayer()
	{
		Debug.Log(Time.time+" Photon >>> RefreshOtherPlayer");
		// In a robot room OtherPlayer was set directly and is kept.
		if(robotRoom == false)
		{
			OtherPlayer = null;
			
			// Takes the first other player that has published a VirtualPlayer; players who have
			// not published yet are skipped.
			foreach(PhotonPlayer player in PhotonNetwork.playerList)
			{
				object value = player.customProperties["VirtualPlayer"];
				if(value == null)
					continue;
				if(player != PhotonNetwork.player)
				{
					OtherPlayer = new VirtualPlayer(value.ToString());
					break;
				}
			}
		}
		
		if(OtherPlayer != null)
		{
			if (PvpPageLogic.Exist())
				PvpPageLogic.inst.SetEnemyInfo(OtherPlayer);
			
			if(robotRoom && PhotonNetwork.room != null)
			{
				PhotonNetwork.room.open = false;
			}
			
			if(Myself.IsReady && OtherPlayer.IsReady)
			{
				// Only the master or an offline client starts, so exactly one side issues
				// Remote_StartGame.
				if(PhotonNetwork.player.isMasterClient || connectOffline)
				{
					//开始游戏
					if (PvpPageLogic.Exist())
						PvpPageLogic.inst.StartGame();
				}
			}
		}
	}
	
	//生成第二个进入房间的玩家ID
	int GeneratePlayerID()
	{
		// Returns the room's current PlayerCurID and stores the next one: the creator reads "0"
		// and writes "1", then the joiner reads 1. A room without the key yields 0 and is left
		// unchanged.
		int generatedPlayerID = 0;
		Hashtable propertyToSet = PhotonNetwork.room.customProperties;
		if(propertyToSet.ContainsKey("PlayerCurID"))
		{
			generatedPlayerID = int.Parse(propertyToSet["PlayerCurID"].ToString());
			int nextID = generatedPlayerID + 1;
			propertyToSet["PlayerCurID"] = nextID.ToString();
			PhotonNetwork.room.SetCustomProperties(propertyToSet);
		}
		return generatedPlayerID;
	}
	
	IEnumerator TimingSur(float time)
	{
		Debug.Log(Time.time+" Photon >>> Robot time :   "+time);

		// Only waits under 45 seconds are counted down; StartTiming's waits are at most 40.
		if(time < 45)
		{
			while(time > 0)
			{
				yield return new WaitForSeconds(1.0f);
				// Leaving the room ends the countdown without adding a robot.
				if (PhotonNetwork.room == null)
					break;

				time--;
				// The room closes in the last 3 seconds so no human joins as the robot is added.
				if (time <= 3 && PhotonNetwork.room != null)
					PhotonNetwork.room.open = false;
			}
			
			if(time <= 0)
			{
				// A human who joined meanwhile is kept; otherwise a robot takes the place.
				if(otherPlayer == null)
				{
					RefreshSelfInfo();
					VirtualPlayer robotPlayer = CreateRobotPlayer();
					AddOtherPlayer(robotPlayer);
					robotRoom = true;
					GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.EGameState.Robot);
				}
				RefreshOtherPlayer();
			}
		}
	}
	
	VirtualPlayer CreateRobotPlayer()
	{
		// Cloned from this player's serialized form, so the robot mirrors its stats apart from the
		// fields changed below.
		VirtualPlayer virtualPlayer = new VirtualPlayer(Myself.ToString());
		virtualPlayer.UnitNumLevel.Clear();
		virtualPlayer.PlayerName = RobotDataManager.Inst.GetRandomName();
		// Integer overload adds -20 to 19, floored at 0.
		virtualPlayer.RankCredit = Mathf.Max(Player.Instance.RankCredit + UnityEngine.Random.Range(-20, 20), 0);
		if (LeaderboardManager.inst.topPlayers.Count>0)
		{
			// Caps the credit at the last entry of topPlayers and persists that cap for later
			// runs.
			LeaderboardItem topLeaderBoardinfo = LeaderboardManager.inst.topPlayers[LeaderboardManager.inst.topPlayers.Count - 1];
			robotMaxRankCredit = topLeaderBoardinfo.rankCredit;
			PlayerPrefs.SetInt("robotMaxRankCredit", robotMaxRankCredit);
			virtualPlayer.RankCredit = Mathf.Min(robotMaxRankCredit, virtualPlayer.RankCredit);
		}

		else if (PlayerPrefs.HasKey("robotMaxRankCredit"))
		{
			robotMaxRankCredit = PlayerPrefs.GetInt("robotMaxRankCredit");
			virtualPlayer.RankCredit = Mathf.Min(robotMaxRankCredit, virtualPlayer.RankCredit);
		}

		//设定机器人等级策略，使用相对等级
		int robotLevel = Player.Instance.Level + UnityEngine.Random.Range(-3, 4);
		// Level stays within -3 to +3 of the player, clamped to 3 to 90; for example, player level
		// 2 gives -1 to 5, then 3 to 5.
		robotLevel = Mathf.Clamp(robotLevel, 3, 90);
		virtualPlayer.Level = robotLevel;

		// Frame parity picks the robot's country.
		if (Time.frameCount % 2 == 0)
		{
			virtualPlayer.Country = Country.USSR;
		}
		else
		{
			virtualPlayer.Country = Country.DE;
		}
		virtualPlayer.setID(Myself.ID+"virtual");
		virtualPlayer.IsReady = true;
		return virtualPlayer;
	}
	
	void StartTiming()
	{
		if(quickRobot)
		{
			// The integer overload with range 1 to 2 always returns 1.
			StartCoroutine(TimingSur(UnityEngine.Random.Range(1, 2)));
		}
		else
		{
			// The integer overload gives 25 to 40 seconds, less the time since connecting; for
			// example, a roll of 30 after 12 seconds waits 18, floored at 1.
			float waitTime = UnityEngine.Random.Range(25, 41) - (Time.time - beginConnectTime);
			waitTime = Mathf.Max(waitTime, 1f);
			StartCoroutine(TimingSur(waitTime));
		}
	}
	
	void AddOtherPlayer(VirtualPlayer player)
	{
		otherPlayer = player;
	}
	
	void BringOutMessageBox()
	{
		PageController.inst.BringOutMessageBox();
	}
	void Reset()
	{
		connectOffline = false;
		isOtherDisconnectInFighting = false;
		robotRoom = false;
		becomeMaster = false;
		OtherPlayer = null;
	}
	#endregion Network Create Room
	
	#region Photon RPC Message
	private void OnConnectedToPhoton()
	{
		
		Debug.Log(Time.time+" Photon >>> OnConnectedToPhoton");
		// A fresh connection starts from cleared flags outside robot state.
		Reset();
		GlobalStateKeeper.Instance.ExitState(GlobalStateKeeper.EGameState.Robot);
	}
	
	private void OnFailedToConnectToPhoton()
	{
		Debug.Log(Time.time+" Photon >>> OnFailedToConnectToPhoton  connectOffline > "+ connectOffline);
		// Failures in offline mode are expected and ignored; otherwise handled as a disconnect.
		if(connectOffline)
			return;
		OnDisconnectedFromPhoton();
	}
	
	private void OnJoinedLobby()
	{
		// Delayed by name for 3 seconds before the page creates or finds a room.
		Invoke("CreateOrFindRoom", 3.0F);
	}

	void CreateOrFindRoom()
	{
		PvpPageLogic.inst.CreateOrFindRoom();
	}
	
	private void OnLeftLobby()
	{
		Debug.Log(Time.time+" Photon >>> On Left Lobby");
	}
	
	private void OnReceivedRoomList()
	{
	}
	
	private void OnReceivedRoomListUpdate()
	{
	}
	
	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		if(robotRoom == true)
		{
			// A robot match is already set up, so the newcomer is disconnected.
			PhotonNetwork.CloseConnection(player);
			return;
		}
		// Stops the robot timer so no robot replaces the human who connected.
		StopAllCoroutines();
		RemotePlayerManager.Inst.SetRemoteConnect(true);
	}
	
	private void OnCreatedRoom()
	{
		Debug.Log(Time.time+"Photom >>> OnCreatedRoom");
		// The creator takes the first ID and then starts waiting for an opponent or robot.
		UpdatePlayerCustomProperties(GeneratePlayerID());
		
		StopAllCoroutines();
		StartTiming();
	}
	
	private void OnPhotonCreateRoomFailed()
	{
		Debug.LogError(Time.time+" Photon >>> OnPhotonCreateRoomFailed");
	}
	
	private void OnPhotonJoinRoomFailed()
	{
		Debug.LogError(Time.time+" Photon >>> OnPhotonJoinRoomFailed");
	}
	
	private void OnPhotonMaxCccuReached()
	{
		Debug.LogError(Time.time+" Photon >>> OnPhotonMaxCccuReached");
	}
	
	private void OnDisconnectedFromPhoton()
	{
		Debug.Log(Time.time+" Photon >>> OnDisconnectedFromPhoton connectOffline > "+ connectOffline);
		if(connectOffline)
			return;
		
		StopAllCoroutines();
		RemotePlayerManager.Inst.SetRemoteConnect(false);

		// Losing the connection while the page is open with a known opponent switches to an
		// offline robot match; the watchdog is no longer needed.
		if(PvpPageLogic.Exist() && PvpPageLogic.inst.isBringIn && otherPlayer != null)
		{
			becomeMaster = true;
			connectOffline = true;
			Debug.LogError("add robot");
			
			OnPhotonPlayerDisconnected(null);
			StopCoroutine("ConnectOffline");
		}
		// During PvP or a game, the drop is treated as the opponent leaving unless a robot match
		// is already running.
		if(GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Gaming) || GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Pvp))
		{
			bool isRobotState = GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Robot);
			if(!isRobotState)
			{
				OnPhotonPlayerDisconnected(null);
			}
		}
	}
	
	private void OnJoinedRoom()
	{
		Debug.Log(Time.time+" Photon >>>  OnJoinedRoom ");
		robotRoom = false;
		// The master already published in OnCreatedRoom; the joiner publishes here and reads the
		// creator.
		if(!PhotonNetwork.player.isMasterClient)
		{
			UpdatePlayerCustomProperties(GeneratePlayerID());
			RefreshOtherPlayer();
		}
		
		RemotePlayerManager.Inst.SetRemoteConnect(true);
		photonView.RPC("Remote_JoinedRoom", PhotonTargets.Others, "I comming ......");
	}
	
	private void OnLeftRoom()
	{
		
	}
	
	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log(Time.time+" Photon >>> OnPhotonPlayerDisconnected");
		RemotePlayerManager.Inst.SetRemoteConnect(false);

		bool isFighting = GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.Gaming);
		// A null player here means a simulated loss; the match becomes a robot match and the room
		// is closed.
		robotRoom = true;
		GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.EGameState.Robot);
		if(PhotonNetwork.room != null)
		{
			PhotonNetwork.room.open = false;
		}
		
		if(isFighting)
		{
			Debug.Log(Time.time+" Photon >>> OnPhotonPlayerDisconnected isBattleField!");
			// In a battle, remote pausing is lifted, and in BattleField the player is told, with
			// the message closed after 3 seconds.
			Messenger<bool>.Broadcast("RemoteFightingPaused", false);
			if(GlobalStateKeeper.Instance.IsInState(GlobalStateKeeper.EGameState.BattleField))
			{
				isOtherDisconnectInFighting = true;
				Messenger.Broadcast("SwitchToRobotInFighting");
				PageController.inst.BringInMessageBox(MessageContents.OpponentDisconnected);
				Invoke("BringOutMessageBox", 3f);
			}
		}
		else if(becomeMaster || PhotonNetwork.player.isMasterClient)
		{
			// Before a battle, the master or offline client marks itself ready, adds a robot if
			// needed and refreshes, which starts the game since both sides are ready.
			StopAllCoroutines();
			SetIsReady(true);
			if(otherPlayer == null)
			{
				RefreshSelfInfo();
				VirtualPlayer robotPlayer = CreateRobotPlayer();
				AddOtherPlayer(robotPlayer);
				robotRoom = true;
				GlobalStateKeeper.Instance.EnterState(GlobalStateKeeper.EGameState.Robot);
			}
			RefreshOtherPlayer();
		}
	}

	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		Debug.Log(Time.time+" Photon >>> OnMasterClientSwitched");
		// This client became master and may now take the master-only robot path.
		if(newMasterClient == PhotonNetwork.player)
		{
			becomeMaster = true;
		}
	}
	#endregion

	public enum RoomStatus
	{
		Match,
		/// <summary>
		/// CreateRoom writes Wait as the initial RoomStatus.
		/// </summary>
		Wait,
		
	}
}
