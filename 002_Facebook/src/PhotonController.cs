/*
 * Connects to the Photon service on request and logs each connection, lobby, room and player
 * callback that Photon Unity Networking invokes by name on this MonoBehaviour, without changing
 * any state. Failures to create or join rooms and host changes are logged as warnings, everything
 * else as plain messages. LoadLevel starts the first scene.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class PhotonController : Photon.MonoBehaviour
{
    private void ConnectToPhoton()
    {
		// Skips the call while connected or still connecting, so repeated calls never open a
		// second connection; "1.0" is the game version, and only clients using the same version
		// are matched together.
		if(!PhotonNetwork.connected && PhotonNetwork.connectionState != ConnectionState.Connecting)
        	PhotonNetwork.ConnectUsingSettings("1.0");
    }

    /// <summary>
    /// bla is the player who became master client.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer bla)
    {
        MyDebug.Debug.LogWarning("OnMasterClientSwitched: " + bla);
    }
		
	void OnPhotonCreateGameFailed()
	{
        MyDebug.Debug.LogWarning("OnPhotonCreateGameFailed");
	}
	
	void OnPhotonJoinGameFailed()
	{
        MyDebug.Debug.LogWarning("OnPhotonJoinGameFailed");
	}
	
	void OnPhotonRandomJoinFailed()
	{
        MyDebug.Debug.LogWarning("OnPhotonRandomJoinFailed");
	}
	
	void OnJoinedLobby()
	{
        MyDebug.Debug.Log("OnJoinedLobby");
	}
	
	void OnLeftLobby()
	{
        MyDebug.Debug.Log("OnLeftLobby");
	}
	
	void OnCreatedRoom()
	{
        MyDebug.Debug.Log("OnCreatedRoom");
	}
	
	void OnJoinedRoom()
	{
        MyDebug.Debug.Log("OnJoinedRoom");
	}

	void OnLeftRoom()
	{
        MyDebug.Debug.Log("OnLeftRoom");
	}
	
	void OnConnectedToPhoton()
	{
        MyDebug.Debug.Log("OnConnectedToPhoton");
	}
	
	void OnDisconnectedFromPhoton()
	{
        MyDebug.Debug.Log("OnDisconnectedFromPhoton");
	}
	
	void OnFailedToConnectToPhoton()
	{
        MyDebug.Debug.Log("OnFailedToConnectToPhoton");
	}
	
	void OnReceivedRoomList()
	{
        MyDebug.Debug.Log("OnReceivedRoomList");
	}
	
	void OnReceivedRoomListUpdate()
	{
        MyDebug.Debug.Log("OnReceivedRoomListUpdate");
	}
	
	void OnPhotonPlayerConnected(PhotonPlayer player)
	{			
        MyDebug.Debug.Log("OnPhotonPlayerConnected : " + player);
	}
			
	void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
        MyDebug.Debug.Log("OnPhotonPlayerDisconnected : " + player);
	}
	
	void OnPhotonInstantiate(PhotonStream stream, PhotonMessageInfo info)
	{
        MyDebug.Debug.Log("OnPhotonInstantiate : " + info.photonView.viewID);
	}
    
	void LoadLevel()
    {
		// Relies on LoadingUtil._inst already being set.
		LoadingUtil._inst.LoadScene("Level0");
    }
}
