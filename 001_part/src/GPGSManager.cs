using System;
using System.Collections.Generic;
using UnityEngine;

using Prime31;

/// <summary>
/// Receives UnitySendMessage callbacks from Java and re-raises them as static C# events.
/// </summary>
public class GPGSManager : MonoBehaviour
{
  void Awake() {
    // The object is renamed to the class name, which is the target name the Java side uses.
    // Renaming it breaks every callback.
    gameObject.name = GetType().Name;
    // Kept across scene loads so callbacks still arrive after a scene change.
    DontDestroyOnLoad(gameObject);
  }

  public static event Action<string> SignInSucceededEvent;
  public void onSignInSucceeded(string playerId) {
    // Checked for null because raising an event with no subscribers would throw.
    if (SignInSucceededEvent != null) {
      SignInSucceededEvent(playerId);
    }
  }

  public static event Action<string> SignInFailedEvent;

  public void onSignInFailed(string error) {
    if (SignInFailedEvent != null) {
      SignInFailedEvent(error);
    }
  }

  public static event Action<string> JoinedRoomFailedEvent;

  /**
   * Called when there is a failure joining a room.
   */
  public void onJoinedRoomFailed(string errorCode) {
    if (JoinedRoomFailedEvent != null) {
      JoinedRoomFailedEvent(errorCode);
    }
  }

  public static event Action<string> RoomConnectedFailedEvent;

  /**
   * Called when there is a failure connecting to a room.
   */
  public void onRoomConnectedFailed(string errorCode) {
    if (RoomConnectedFailedEvent != null) {
      RoomConnectedFailedEvent(errorCode);
    }
  }

  public static event Action<string> RoomCreatedFailedEvent;

  /**
   * Called when there is a failure creating a room.
   */
  public void onRoomCreatedFailed(string errorCode) {
    if (RoomCreatedFailedEvent != null) {
      RoomCreatedFailedEvent(errorCode);
    }
  }

  public static event Action RoomRoomJoinedOrCreatedEvent;

  /**
   * Called to signal that the room is ready: the room has been created for the host,
   * the room has been joined for the peer, and the room is valid.
   */
  public void onRoomJoinedOrCreated() {
    if (RoomRoomJoinedOrCreatedEvent != null) {
      RoomRoomJoinedOrCreatedEvent();
    }
  }

  /**
   * Called when we are disconnected from the room. We may have simply left the room,
   * or we may have lost the connection.
   */
  public static event Action LeftRoomEvent;
  public void onLeftRoom() {
    if (LeftRoomEvent != null) {
      LeftRoomEvent();
    }
  }

  public static event Action ConnectedToRoomEvent;

  /**
   * Called when we have successfully connected to the room.
   */
  public void onConnectedToRoom() {
    if (ConnectedToRoomEvent != null) {
      ConnectedToRoomEvent();
    }
  }

  public static event Action DisconnectedFromRoomEvent;
  /**
   * Called when we get disconnected from the room. We may have simply left the room,
   * or we may have lost the connection.
   */
  public void onDisconnectedFromRoom() {
    if (DisconnectedFromRoomEvent != null) {
      DisconnectedFromRoomEvent();
    }
  }

  /**
   * Called when a participant has successfully connected.
   */
  public static event Action<string> P2PConnectedEvent;
  public void onP2PConnected(string participantId) {
    if (P2PConnectedEvent != null) {
      P2PConnectedEvent(participantId);
    }
  }

  public static event Action<string> P2PDisconnectedEvent;
  /**
   * Called when a participant has become disconnected.
   */
  public void onP2PDisconnected(string participantId) {
    if (P2PDisconnectedEvent != null) {
      P2PDisconnectedEvent(participantId);
    }
  }

  public static event Action<int> PeerDeclinedEvent;

  /**
   * Called when one or more peers decline an invitation. Note that the game can still start
   * once this call is made, as long as there are enough peers who have accepted.
   */
  public void onPeerDeclined(string count) {
    // The count arrives as text, and int.Parse throws if it is not a whole number.
    if (PeerDeclinedEvent != null) {
      PeerDeclinedEvent(int.Parse(count));
    }
  }

  public static event Action<int> PeerLeftEvent;

  /**
   * This can happen if there is a problem (crash or disconnect) with a remote player
   * after the room has already been set up. To handle this case, stop sending messages to
   * this peer. You may also want to show some UI to indicate they have left the game.
   */
  public void onPeerLeft(string count) {
    if (PeerLeftEvent != null) {
      PeerLeftEvent(int.Parse(count));
    }
  }

  public static event Action<int> PeersConnectedEvent;

  /**
   * Called when one or more peers successfully connect.These peers are in a state where they
   * can start sending and receiving messages. Please keep in mind that the game might start
   * with only some of the peers ready.
   */
  public void onPeersConnected(string count) {
    if (PeersConnectedEvent != null) {
      PeersConnectedEvent(int.Parse(count));
    }
  }

  public static event Action<int> PeersDisconnectedEvent;
  /**
   * Called when one or more peers become disconnected. The game can still progress with the
   * remaining participants.
   */
  public void onPeersDisconnected(string count) {
    if (PeersDisconnectedEvent != null) {
      PeersDisconnectedEvent(int.Parse(count));
    }
  }

  public static event Action<string, string> RealTimeMessageReceivedEvent;
  /**
   * Called when a message is received. The message is in the format "{sender participant id}${data}".
   */
  public void onRealTimeMessageReceived(string data) {
    if (RealTimeMessageReceivedEvent != null) {
      int realDataStart = data.IndexOf("$");
      string id     = data.Substring(0, realDataStart).Trim();
      // Trim also strips leading and trailing whitespace from the payload itself.
      string result = data.Substring(realDataStart + 1).Trim();

      RealTimeMessageReceivedEvent(id, result);
    }
  }

  public static event Action InvitePlayersCancelledEvent;

  /**
   * Called when user just cancels the the invitation UI for getting player or peers back.
   */
  public void OnInvitePlayersCancelled() {
    if (InvitePlayersCancelledEvent != null) {
      InvitePlayersCancelledEvent();
    }
  }

  public static event Action InvitationCancelledEvent;

  /**
   * Called when user just cancel the invitation from other player, but has not reject the invitation.
   */
  public void OnInvitationCancelled() {
    if (InvitationCancelledEvent != null) {
      InvitationCancelledEvent();
    }
  }

  public static event Action StartGameEvent;

  /**
   * Signals that the game should start.
   */
  public void onStartGame() {
    if (StartGameEvent != null) {
      StartGameEvent();
    }
  }

  public static event Action<string> PlayersLoadedFailedEvent;

  /**
   * Signals that loading invitable players has failed.
   */
  public void onPlayersLoadedFailed(string error) {
    if (PlayersLoadedFailedEvent != null) {
      PlayersLoadedFailedEvent(error);
    }
  }

  public static event Action<List<GPGPlayer>> PlayersLoadedSucceededEvent;

  /// <summary>
  /// Expects a JSON array of objects with keys playerId, playerName and retrievedTimestamp. A
  /// missing key throws, and an entry that is not an object fails the foreach cast.
  /// </summary>
  public void onPlayersLoadedSucceeded(string data) {
    if (PlayersLoadedSucceededEvent != null) {
      List<GPGPlayer> players = new List<GPGPlayer>();

      // The Prime31 listFromJson extension parses the string into nested lists and dictionaries.
      List<object> list = data.listFromJson();

      foreach (Dictionary<string, object> row in list) {
        GPGPlayer gpgPlayer = new GPGPlayer();

        gpgPlayer.playerId           = row["playerId"].ToString();
        gpgPlayer.playerName         = row["playerName"].ToString();
        // The timestamp is parsed from its text form because the JSON number may come back as a
        // double or a long.
        gpgPlayer.retrievedTimestamp = long.Parse(row["retrievedTimestamp"].ToString());

        players.Add(gpgPlayer);
      }

      // The same new list goes to every subscriber, and Demo keeps it as its own.
      PlayersLoadedSucceededEvent(players);
    }
  }

  public static event Action<string> AlertButtonClickedEvent;

  /**
   * Is called when button on AlertDialog one is pressed.
   */
  public void onAlertButtonClicked(string buttonName) {
    if (AlertButtonClickedEvent != null) {
      AlertButtonClickedEvent(buttonName);
    }
  }

  /**
   * Is called when user typed something in the prompt and pressed either of the buttons.
   */
  public static event Action<string> PromptFinishedWithTextEvent;
  public void promptFinishedWithText(string text) {
    if (PromptFinishedWithTextEvent != null) {
      PromptFinishedWithTextEvent(text);
    }
  }
}
