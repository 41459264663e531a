/*
 * Runs the PvP matchmaking page over Photon. Init resets the progress bar and connects;
 * CreateOrFindRoom joins an open room whose owner's headquarters level is within one of the
 * player's, or creates a room. While matching, Update raises MatchProgress by 0.022 per second, so
 * it reaches 1 after about 45 seconds. The frame after it is held at 1, matching is stopped and
 * MatchFailed closes the pages, shows an alert, broadcasts "ReturnMoney" and resets state through
 * OnBringOut. StartGame guards against running twice and loads the fight scene after a two-second
 * delay, which OnBringOut cancels.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using EZData;

/// <summary>
/// Bindable state for the matching page: whether matching succeeded, the progress bar value and
/// whether Cancel is shown, plus the Player for the view.
/// </summary>
public class PvpPageLogicContext : Context {
	private readonly Property<bool> _privateMatchSuccessProperty = new Property<bool>();
	private readonly Property<float> _privateMatchProgressProperty = new Property<float>();
	private readonly Property<bool> _privateShowCancelProperty = new Property<bool>();
	
	public PvpPageLogicContext (Player player)
	{
		this.Player = player;
	}
	
	public Player Player { get; set; }
	
	public Property<bool> MatchSuccessProperty {
		get { return this._privateMatchSuccessProperty; }
	}
	
	public bool MatchSuccess {
		get { return this.MatchSuccessProperty.GetValue(); }
		set { this.MatchSuccessProperty.SetValue(value); }
	}
	
	public Property<float> MatchProgressProperty {
		get { return this._privateMatchProgressProperty; }
	}
	
	public float MatchProgress {
		get { return this.MatchProgressProperty.GetValue(); }
		set { this.MatchProgressProperty.SetValue(value); }
	}
	
	public Property<bool> ShowCancelProperty {
		get { return this._privateShowCancelProperty; }
	}
	
	public bool ShowCancel {
		get { return this.ShowCancelProperty.GetValue(); }
		set { this.ShowCancelProperty.SetValue(value); }
	}
}


public class PvpPageLogic : MonoSingleton<PvpPageLogic>
{
	public NguiRootContext View;
	
	public PvpPageLogicContext Context;

	public PvpPlayerInfoLogic enemyInfo;

	public GameObject
		matchInfo;

	public bool isBringIn;

	private bool isPhotonGameStarted;

	private float lastMatchProgress = 0;
	
	/// <summary>
	/// Turns the Photon message queue back on and drops any existing connection, so Init later
	/// starts from a clean connect.
	/// </summary>
	void Awake()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		PhotonNetwork.Disconnect();
		
		this.Context = new PvpPageLogicContext (Player.Instance);
		this.View.SetContext (this.Context);

	}
	
	void Update()
	{
		// Progress advances only while the page is brought in and no game has started; OnBringOut
		// clears isBringIn, which stops this block.
		if( isBringIn && !isPhotonGameStarted )
		{
				if( Context.MatchProgress < 1 )
				{
					Context.MatchProgress += Time.deltaTime*0.022f;
				}
				else
				{
					this.Context.MatchProgress = 1;

					// In the frame where progress first passes 1 it is clamped, but
					// lastMatchProgress still holds the unclamped value, so failure fires one
					// frame later when both equal 1.
					if(lastMatchProgress == Context.MatchProgress)
					{
						PhotonNetworkRoomManager.inst.StopAllCoroutines();
						PhotonNetwork.Disconnect();
						//callback, if encounter matching failed
						MatchFailed();
					}
				}
			lastMatchProgress = Context.MatchProgress;
		}
	}
	
	public void Init()
	{
		this.Context.ShowCancel = true;
		isBringIn = true;
		
		// Sets the network mode; GameStart later checks it before loading the scene.
		GameController.Instance.networkMode = GameController.NetworkMode.Photon;
		
		this.enemyInfo.gameObject.SetActive (false);
		this.matchInfo.SetActive (true);
		
		this.Context.MatchProgress = 0;
		
		PhotonNetworkRoomManager.inst.ConnectToPhoton();
	}
	
	public void SetEnemyInfo( VirtualPlayer virtualPlayer )
	{
		enemyInfo.gameObject.SetActive (true);
		enemyInfo.SetInfo (virtualPlayer.PlayerName, virtualPlayer.Level, virtualPlayer.RankCredit, virtualPlayer.Country);
		MyDebug.Debug.Log (virtualPlayer.Country + "<<<<virtualPlayer.Country");
		this.matchInfo.SetActive (false);
		// Once an opponent is shown, Cancel is hidden and the match can no longer be backed out of
		// from this page.
		Context.ShowCancel = false;
	}
	
	public void CreateOrFindRoom()
	{
		RoomInfo r = GetRoom ();
		if (r == null) {
			PhotonNetworkRoomManager.inst.CreateRoom ();
		} else {
			PhotonNetworkRoomManager.inst.JoinRoom (r);
		}
	}

	private RoomInfo GetRoom()
	{
		// Players at headquarters level 3 or below never join others; they always create a room.
		if (Headquarter.Inst.Level <= 3)
		{
			return null;
		}
		RoomInfo[] roomList = PhotonNetwork.GetRoomList ();
		List<RoomInfoSortable> hLargerRoomInfos = new List<RoomInfoSortable>();
		List<RoomInfoSortable> hLessRoomInfos = new List<RoomInfoSortable>();
		for (int j = 0; j<roomList.Length; j++) {
			if (roomList[j].open){
				
				// Rooms owned by someone with the player's own alias are skipped.
				if(roomList[j].customProperties.ContainsKey("OwnerName") && object.Equals(roomList[j].customProperties["OwnerName"], Player.Instance.UserAlias))
				{
					continue;
				}
				// Rooms without an owner level are ignored. For level 5, rooms at 4, 5, 6 and 7
				// split into higher-or-equal {5, 6} and lower {4}, and 7 is dropped.
				if (roomList[j].customProperties.ContainsKey("OwnerHeadQuarterLevel")) 
				{
					int ownerHeadQuaterLevel = (int)roomList[j].customProperties["OwnerHeadQuarterLevel"];
					if(Mathf.Abs(ownerHeadQuaterLevel - Headquarter.Inst.Level) > 1)
					{
						continue;
					}

					if(ownerHeadQuaterLevel >= Headquarter.Inst.Level){
						hLargerRoomInfos.Add(new RoomInfoSortable(roomList[j]));
					}else{
						hLessRoomInfos.Add(new RoomInfoSortable(roomList[j]));
					}
				}
			}
		} 
		// Both lists sort by owner level ascending, so index 0 of the higher list and the last
		// index of the lower list are the levels nearest the player's.
		hLargerRoomInfos.Sort ();
		hLessRoomInfos.Sort ();

		if (hLargerRoomInfos.Count> 0 && hLessRoomInfos.Count > 0) 
		{
			// With both lists non-empty, a coin flip picks between the closest higher-or-equal
			// room and the closest lower room.
			if (UnityEngine.Random.value > 0.5f) {
				return hLargerRoomInfos [0].roomInfo;
			} else {
				return hLessRoomInfos [hLessRoomInfos.Count - 1].roomInfo;
			}
		} else if (hLargerRoomInfos.Count > 0 && hLessRoomInfos.Count <= 0) {
			return hLargerRoomInfos [0].roomInfo;
		} else if (hLargerRoomInfos.Count <= 0 && hLessRoomInfos.Count > 0) {
			return hLessRoomInfos [hLessRoomInfos.Count - 1].roomInfo;
		}
			
			return null;
	}
	
	public override void Release()
	{

	}
	

	public void StartGame()
	{
		if( isPhotonGameStarted ) return; 
		// Set before the delayed call, so repeated calls within the two seconds do not schedule a
		// second start.
		isPhotonGameStarted = true;
		
		// Cancels every pending Invoke on this object, not only GameStart.
		CancelInvoke ();
		Messenger.Broadcast("FadeOutMusic");
		Invoke("GameStart", 2f);
	}
	
	private void GameStart()
	{
		if( GameController.Instance.networkMode == GameController.NetworkMode.Photon){
			PhotonNetworkRoomManager.inst.StartGame("FightUIScene");
		}
	}
	
	private void OnBringOut()
	{
		this.Context.ShowCancel = true;
		CancelInvoke("GameStart");
		// Clearing both flags lets a later Init start matching again and lets StartGame run again.
		isPhotonGameStarted = false; 
		isBringIn = false;
		PhotonNetwork.Disconnect ();
		PhotonNetworkRoomManager.inst.StopAllCoroutines();
		PhotonNetworkRoomManager.inst.CancelInvoke ();
	}

	public void MatchFailed(){
		MonoSingleton<PageController>.inst.ClickFirstMask ();
		MonoSingleton<PageController>.inst.ClickSecondMask ();

		Singleton<AlertFor>.inst.AlertForNothing ("MATCH FAILD", "MATCH FAILD MSG", "OK");
		Messenger.Broadcast("ReturnMoney");
		OnBringOut ();
	}

	public void OnCancelClick () {
		MonoSingleton<PageController>.inst.ClickFirstMask();
		OnBringOut ();
	}
}

/// <summary>
/// Wraps a Photon RoomInfo with its owner's headquarters level so GetRoom can sort rooms by that
/// level.
/// </summary>
public class RoomInfoSortable : IComparable<RoomInfoSortable> 
{
	public RoomInfo roomInfo;
	public int headquarterLv;

	public RoomInfoSortable (RoomInfo _roomInfo) {
		roomInfo = _roomInfo;
		if (_roomInfo != null) {
			ExitGames.Client.Photon.Hashtable P = _roomInfo.customProperties;
			if (P.ContainsKey ("OwnerHeadQuarterLevel")) {
				// Left at 0 when the room has no owner level; GetRoom only wraps rooms that have
				// one.
				headquarterLv = (int)P ["OwnerHeadQuarterLevel"];
			}
		}
	}

	public int CompareTo (RoomInfoSortable other) {
		// A null other or wrapped room is logged and ranked first rather than throwing.
		if (other == null || roomInfo == null) {
			MyDebug.Debug.LogError ("RoomInfoSortable Error");
			return -1;
		}

		// Subtraction gives ascending order by level; for example 6 against 4 gives 2, so 4 sorts
		// first.
		return headquarterLv - other.headquarterLv;
	}
}
