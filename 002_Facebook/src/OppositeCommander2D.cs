/*
 * Runs the opposing side of a battle. Awake resets shared battle records and picks the controller
 * components for this side from the global state: none in SANDBOSS, robot or online control in
 * CLASSIC, and normal AI once dialogs end in other modes. It then enters BATTLEWAITING. Start runs
 * _WaitingForFight, which either starts the fight directly or, in classic mode, pauses the game
 * behind a wait box until a robot delay ends or the remote player reports ready. CreateArmy and
 * CreateArmyAtPoint spawn units for this side through ArmyBuilder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OppositeCommander2D : MonoBehaviour {
	
	protected bool _awake = false;

	private static OppositeCommander2D _instance = null;
	/// <summary>
	/// Finds the scene object and calls its Awake before caching it, so callers that run before
	/// Unity's own Awake still get an initialized commander. The _awake guard stops the later
	/// engine call from repeating the setup.
	/// </summary>
	public static OppositeCommander2D Instance {
		get { 
			if (!_instance) {
				OppositeCommander2D cmder = ( OppositeCommander2D )FindObjectOfType(typeof( OppositeCommander2D ));
				if (cmder != null) {
					cmder.Awake();
				}
				
				_instance = cmder;
	
				if(_instance == null)
					MyDebug.Debug.Log ("Make sure there is a OppositeCommander in the secene");
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Reads only the cached field and never searches the scene, so it stays false until Instance
	/// or Awake has run.
	/// </summary>
	public static bool IsExsit {
		get{ 
			return _instance != null;
		}
	}
	
	/// <summary>
	/// Set only on the classic, non-robot path of _WaitingForFight. OnRemoteLevelLoaded starts the
	/// fight only after it is true.
	/// </summary>
	private bool _localOK = false;

	private void OnRemoteLevelLoaded( string _mes ){
		MyDebug.Debug.Log(" +++++++++++++ OnRemoteLevelLoaded");
		if( !_localOK )
			return;
		else
			ReadyToFight();
	}

	IEnumerator _WaitingForFight(){
		// Scaled wait, which is still valid here because WaitForOpponent has not yet set timeScale
		// to 0.
		yield return new WaitForSeconds( 1.5f );
		// Outside classic mode the fight starts as soon as no dialog is open, with no wait box.
		if(  !GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.CLASSIC ) ){
			while( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.DIALOGING ) ){
				yield return null;
			}
			
			ReadyToFight();
		}
		else
		{
			// Started before the branches, so the paused time and the wait box cover the whole
			// handshake until CancelWaitForOpponent runs below.
			StartCoroutine( WaitForOpponent() );
			#region local
			if( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.ROBOT ) ){
				MyDebug.Debug.Log ("ROBOT BEGIN<<<<");

				ChangeToRobotMode();

				// Uses real time because timeScale is now 0 and a WaitForSeconds would never
				// finish. For example, a roll of 1.8 yields frame by frame until 1.8 real seconds
				// have passed.
				float randomTime = Random.Range( 0.5f, 3f );
				float stopTime = Time.realtimeSinceStartup;
				while( Time.realtimeSinceStartup - stopTime < randomTime )
					yield return null;

				ReadyToFight();
			}
			else{
				_localOK = true;
				#region Network
				if( RemotePlayerManager.Inst.IsConnected )
				{
					// Announces the local load, then polls each frame until the remote side is
					// ready or the connection drops.
					NetworkManager_F.Instance.SendOnLevelWasLoaded();
					while( !RemotePlayerManager.Inst.IsRemoteReadyToFight ){
						if( !RemotePlayerManager.Inst.IsConnected )
							break;

						yield return null;
					}

					if( RemotePlayerManager.Inst.IsRemoteReadyToFight && RemotePlayerManager.Inst.IsConnected )
					{
						ReadyToFight();
					}
					else{
						MyDebug.Debug.Log("<<<<<<<<ROBOT!!!!!!!");
						// The robot fallback applies only when the global state is already ROBOT.
						// Otherwise this path starts no fight.
						if(  GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.ROBOT ) ){
							ChangeToRobotMode();
							ReadyToFight();
						}
					}

				}
				#endregion
				else{
					ReadyToFight();
					// With no connection the fight starts at once, and the remote link is marked
					// as down.
					RemotePlayerManager.Inst.SetRemoteConnect( false );
				}
				MyDebug.Debug.LogError("IsRemoteReadyToFight:"+ RemotePlayerManager.Inst.IsRemoteReadyToFight +"  IsRemoteConnected:"+ RemotePlayerManager.Inst.IsConnected );
			}
			#endregion

			// Reached after every classic branch. It restores timeScale to 1 and sets
			// hasCancelWait, so the 20-second timeout will not disconnect.
			CancelWaitForOpponent();
		}
	}

	/// <summary>
	/// Leaves MulPVP, adds AI_Robot only if missing, and removes any OnlineUserCommander2D.
	/// </summary>
	public void ChangeToRobotMode(){
		GlobalStateKeeper.Instance.ExitState( GlobalState.MulPVP );
		if (gameObject.GetComponent<AI_Robot>() == null)
			gameObject.AddComponent<AI_Robot>();

		if (gameObject.GetComponent<OnlineUserCommander2D>() != null) {
			Destroy (gameObject.GetComponent<OnlineUserCommander2D>());
		}
	}

	private void ReadyToFight(){
		FightingManager.Inst.StartFight();
		FightTimeKeeper.Inst.StartFight();
		ReadyGoDialog.Bringin();
	}

	/// <summary>
	/// The message-queue flag is set before the _awake guard, so it runs on every Awake call,
	/// including the forced call from Instance; the listener is added once, after the guard.
	/// </summary>
	private void Awake(){
		PhotonNetwork.isMessageQueueRunning = true;

		if (_awake)
			return;
		
		_awake = true;
		Messenger.AddListener( "SwitchToRobotInFighting", SwitchToRobotInFighting );
		
		// set singleton
		if( _instance != null )
			MyDebug.Debug.LogError("You can only have one instance of this singleton object in existence.");
		else
			_instance = this;

		// PlayerCommander2D survives scene loads, so its per-battle statistics are cleared each
		// time a battle commander wakes.
		PlayerCommander2D.Instance.Refresh();

		Defence.ClearRecord();
		EffectSpeedArea.ClearRecord();

		bool needWait = false;
		if( Time.time < 3 ){
			//**Battle scene be initialized normally...first play
			needWait = true;
		}

		// SANDBOSS deliberately attaches no controller here.
		if( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.SANDBOSS ) ){
		}
		else if( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.CLASSIC ) )
		{
			gameObject.AddComponent<SoldierCmdControl>();
			if( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.ROBOT ) ){
				gameObject.AddComponent<AI_Robot>();
			}
			else{
				gameObject.AddComponent<OnlineUserCommander2D>();
				// The remote player's own game moves the enemy units while this battle runs.
				GlobalStateKeeper.Instance.EnterState( GlobalState.MulPVP );
			}
		}
		else{
			//**handle dialog
			StartCoroutine( AddAIComponent() );
		}

		// BATTLEWAITING is entered last, after the controller components are in place.
		Messenger.AddListener( "GameEndEvent", OnGameEnd );
		GlobalStateKeeper.Instance.EnterState( GlobalStateKeeper.StateType.BATTLEWAITING );
	}

	/// <summary>
	/// Holds the AI back while a dialog is open, so units are not commanded during it.
	/// </summary>
	IEnumerator AddAIComponent(){
		while( GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.DIALOGING ) )
			yield return null;
			
		gameObject.AddComponent<SoldierCmdControl>();
		gameObject.AddComponent<AI_Normal>();

	}

	private void Start(){
		StartCoroutine(_WaitingForFight());
	}
	
	/// <summary>
	/// Clearing _instance lets the next battle's commander register itself in its own Awake.
	/// </summary>
	public void OnDestroy(){
		Messenger.RemoveListener( "SwitchToRobotInFighting", SwitchToRobotInFighting );

		PlayerCommander2D.Instance.ClearLiveObject();

		_instance = null;
		Messenger.RemoveListener( "GameEndEvent", OnGameEnd );
	}
	
	/// <summary>
	/// Support units spawn at the B-side origin born point. Normal units spawn where BornPointMgr
	/// places that code. Level 0 falls back to AIUnitLevel.
	/// </summary>
	public void CreateArmy( string _unitCode, bool isOri = false  ){
		if( DataUtil.IsSupport( _unitCode ) ){
			Vector3 tarPos = BornPointMgr.Instance.GetOriBornPoint( false ).position;
			CreateSupportAtPoint( _unitCode, tarPos, 0 ); //att level now
		}
		else{
			Vector3 tarPos = BornPointMgr.Instance.GetCreateNormalPoint( false, false, _unitCode );
			CreateNormalAtPoint( _unitCode, tarPos, 0 );//att level now
		}

	}

	/// <summary>
	/// Only support units use _tarPos. Normal units still take the point that BornPointMgr chooses.
	/// </summary>
	public void CreateArmy( string _unitCode, Vector3 _tarPos ){
		if( DataUtil.IsSupport( _unitCode ) ){
			CreateSupportAtPoint( _unitCode, _tarPos, 0 ); //att level now
		}
		else{
			Vector3 tarPos = BornPointMgr.Instance.GetCreateNormalPoint( false, false, _unitCode );
			CreateNormalAtPoint( _unitCode, tarPos, 0 );//att level now
		}
	}

	public List<BasicUnit> CreateArmyAtPoint( string _unitCode, Vector3 _initPoint, int _level = 0 ){
		List<BasicUnit> units = null;
		if( DataUtil.IsSupport( _unitCode ) ){
			units = CreateSupportAtPoint( _unitCode, _initPoint, _level );
		}
		else{
			units = CreateNormalAtPoint( _unitCode, _initPoint, _level );
		}
		return units;
	}

	List<BasicUnit> CreateSupportAtPoint( string _unitCode, Vector3 _tarPos, int _level = 0 ){
		ExplosionManager.instance.MakeMarkSmoke( _unitCode, DataUtil.GetVisableZ(_tarPos) );
		// For example, _level 0 with AIUnitLevel 3 gives level 3, while _level 5 stays 5.
		int level = _level==0 ? GlobalStateKeeper.Instance.AIUnitLevel : _level;
		return ArmyBuilder.Inst.CreateSupport( false, _unitCode, level, _tarPos ); //att level now
	}

	List<BasicUnit> CreateNormalAtPoint( string _unitCode, Vector3 _initPoint, int _level = 0 ){
		int level =  _level==0 ? GlobalStateKeeper.Instance.AIUnitLevel : _level;
		return ArmyBuilder.Inst.CreateNormal( false, _unitCode, level, _initPoint, InitPointType.Origin );
	}

	private void OnGameEnd(){
		GlobalStateKeeper.Instance.ExitState( GlobalState.MulPVP );
		FightTimeKeeper.Inst.EndFight();
		Defence.ClearRecord();
		EffectSpeedArea.ClearRecord();
	}

	private void SwitchToRobotInFighting(){
		ChangeToRobotMode();
	}

	/// <summary>
	/// Never reset on this instance. Once it is set, the timeout coroutine ends without
	/// disconnecting.
	/// </summary>
	bool hasCancelWait = false;
	/// <summary>
	/// Freezes the game and shows the wait box, then counts 20 real seconds. If nothing cancelled
	/// the wait by then, it disconnects from the network and cancels the wait itself.
	/// </summary>
	IEnumerator WaitForOpponent(){
		MyDebug.Debug.Log("WaitForOpponent<<"+ Time.time);
		Time.timeScale = 0;
		MonoSingleton<PageController>.inst.BringInMessageBox( MessageContents.WaitForOpponent );
		float startTime = Time.realtimeSinceStartup;
		while( Time.realtimeSinceStartup - startTime < 20f )
			yield return null;

		if( !hasCancelWait ){
			MyDebug.Debug.Log("WaitForOpponent Disconnect");
			PhotonNetwork.Disconnect();
			CancelWaitForOpponent();
		}
	}

	void CancelWaitForOpponent(){
		hasCancelWait = true;
		Time.timeScale = 1;
		MonoSingleton<PageController>.inst.BringOutMessageBox();
	}
}
