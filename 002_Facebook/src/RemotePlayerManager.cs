/*
 * Holds the network opponent's state and also defines SoldierCmdControl. RemotePlayerManager is a
 * lazily built singleton whose constructor subscribes to "RemoteLevelLoaded"; that event sets the
 * ready flag polled by OppositeCommander2D. SoldierCmdControl counts started and destroyed units
 * whose code contains CODE for each side. It spawns a side's commander only while that side's
 * count is below one, and reschedules with Invoke after each loss.
 */
using UnityEngine;
using System;

public class RemotePlayerManager{
	private static RemotePlayerManager _inst;
	private RemotePlayerManager(){
		Messenger<string>.AddListener( "RemoteLevelLoaded", OnRemoteLevelLoaded );
	}

	public static RemotePlayerManager Inst{
		get{
			if( _inst == null )
				_inst = new RemotePlayerManager();

			return _inst;
		}
	}

	private VirtualPlayer remotePlayer;
	public VirtualPlayer RemotePlayer{
		get{ return remotePlayer; }
	}

	private bool isRemoteReadyToFight;
	public bool IsRemoteReadyToFight{
		get{ return isRemoteReadyToFight; }
	}

	private bool isConnected;
	public bool IsConnected{
		get{return isConnected;}
	}

	/// <summary>
	/// Defaults to 1 while no remote player is known.
	/// </summary>
	public int Level{
		get{ return remotePlayer == null ? 1: remotePlayer.Level; }
	}

	public void PrepareRemotePlayerData( GameController.NetworkMode _networkMode ){
		// Reset before each match so that a ready flag from an earlier match cannot count for this
		// one.
		isRemoteReadyToFight = false;

		remotePlayer = null;

		switch( _networkMode ){
		case GameController.NetworkMode.Photon:
			// Only Photon mode supplies a remote player. If one is found, its country becomes the
			// opposite country.
			remotePlayer = PhotonNetworkRoomManager.inst.OtherPlayer;
			break;
		default:
			MyDebug.Debug.LogError( "Only in network Mode Can Get Remote Player's Country !!! Do not try to get remote's infomation in local game mode!" );
			break;
		}

		if( remotePlayer != null )
			GlobalStateKeeper.Instance.SetOppositeCountry( remotePlayer.Country );
		else
			MyDebug.Debug.LogError( "Only in network Mode Can Get Remote Player's Country !!! Do not try to get remote's infomation in local game mode!" );
	}

	public void SetRemoteConnect(bool _isConnected){
		isConnected = _isConnected;

		if( !_isConnected ){
			bool isNetwork = GlobalStateKeeper.Instance.IsPVP();

			if( isNetwork ){
				bool isInBattleWaiting = GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.BATTLEWAITING );
				bool isFighting = GlobalStateKeeper.Instance.IsInState( GlobalStateKeeper.StateType.FIGHTING );
				if( isFighting && isInBattleWaiting ){
				}
			}
		}
	}
	
	private void OnRemoteLevelLoaded(string _params){
		isRemoteReadyToFight = true;
	}
}

public class SoldierCmdControl : MonoBehaviour{
	public const string CODE = "E9";

	int cmdCnt_A = 0;
	int cmdCnt_B = 0;

	void Awake(){
		UnitManager2D.UnitStartedEndEvent += UnitStartedEnd;
		UnitManager2D.UnitDestroyEvent += UnitDestroy;
	}

	void Start(){
		CreateCommanderDelay( true );
		CreateCommanderDelay( false );
	}

	void OnDestroy(){
		UnitManager2D.UnitStartedEndEvent -= UnitStartedEnd;
		UnitManager2D.UnitDestroyEvent -= UnitDestroy;
	}

	void CreateCommanderDelay( bool _isA ){
		if( TutorialMgr.Inst.IsWork ){
			return;
		}

		if( _isA ){
			// Side A is scheduled only when no CreateA call is pending. Side B is never scheduled
			// in PVP.
			if( !IsInvoking( "CreateA" ) ){
				Invoke( "CreateA", EtceteraValue.commanderCreateInterval );
			}
		}
		else{
			bool canCreate = true;

			if( GlobalStateKeeper.Instance.IsPVP() ){
				canCreate = false;
			}

			if( canCreate ){
				Invoke( "CreateB", EtceteraValue.commanderCreateInterval );
			}
		}
	}

	void CreateA(){
		if( cmdCnt_A<1 )
			CreateCommander( true );
	}

	void CreateB(){
		if( cmdCnt_B<1 )
			CreateCommander( false );
	}
	
	void CreateCommander( bool _isA ){
		// Skipped unless the game is fighting. The code is the country head code followed by CODE.
		if( !GlobalStateKeeper.Instance.IsInState (GlobalStateKeeper.StateType.FIGHTING) )
			return;

		Country country = _isA? GlobalStateKeeper.Instance.PlayerCountry : GlobalStateKeeper.Instance.OppositeCountry; 
		string code = DataUtil.GetCountryHeadCode( country ) + CODE; 

		if( _isA ){
			PlayerCommander2D.Instance.CreateNormalArmy( code, true, 0 );
		}
		else if( OppositeCommander2D.IsExsit ){
			OppositeCommander2D.Instance.CreateArmy( code, true );
		}
	}


	void UnitStartedEnd( BasicUnit _unit ){
		if( _unit.UnitCode.Contains( CODE ) ){
			if( _unit.IsA )
				cmdCnt_A++;
			else
				cmdCnt_B++;
		}
	}
	
	void UnitDestroy( BasicUnit _unit ){
		if( _unit.UnitCode.Contains( CODE ) ){
			if( _unit.IsA )	
				cmdCnt_A--;
			else
				cmdCnt_B--;	

			// A destroyed commander lowers its side's count and schedules a replacement.
			CreateCommanderDelay( _unit.IsA );
		}

	}
}
