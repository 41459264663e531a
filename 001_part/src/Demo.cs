/*
 * Draws an immediate-mode GUI that asks GPGSAndroid for sign-in state on every OnGUI pass, showing
 * only a SignIn button when signed out and, when signed in, the player, loaded friends and action
 * buttons. Pressing LoadFirends calls LoadInvitablePlayers; this component then receives players
 * when GPGSManager raises PlayersLoadedSucceededEvent. It stores them as a JSON string for the
 * label. Player info is fetched once and cached until SignOut clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;


public class Demo : MonoBehaviour {
  bool isSignedIn;
  GPGPlayer player;

  List<GPGPlayer> friends = new List<GPGPlayer>();
  string friendsJson;

  /// <summary>
  /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling this
  /// component while it is disabled.
  /// </summary>
  void OnEnable() {
    GPGSManager.PlayersLoadedSucceededEvent += PlayersLoadedSucceededEvent;
  }

  void OnDisable() {
    GPGSManager.PlayersLoadedSucceededEvent -= PlayersLoadedSucceededEvent;
  }

  /// <summary>
  /// Serialising once on arrival lets OnGUI, which can run several times per frame, just show the
  /// cached string.
  /// </summary>
  void PlayersLoadedSucceededEvent(List<GPGPlayer> players) {
    friends = players;

    friendsJson = friends.toJson();
  }

  void OnGUI() {
    GUILayout.BeginVertical();

    // Off Android this is always false, so only the SignIn button is drawn.
    isSignedIn = GPGSAndroid.IsSigndIn();

    if (isSignedIn) {
      // Caching means the Java lookup runs once per sign-in rather than every GUI pass.
      if (player == null) {
        player = GPGSAndroid.GetPlayerInfo();
      }

      // Still checked because GetPlayerInfo returns null off Android.
      if (player != null) {
        GUILayout.Label(
          string.Format(
              "PlayerId : {0}, PlayerName : {1}",
              player.playerId, player.playerName
          )
        );
      }

      if (!string.IsNullOrEmpty(friendsJson)) {
        GUILayout.Label(friendsJson);
      }

      if (GUILayout.Button("SignOut", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.SignOut();

        // Clearing all three makes the next sign-in fetch a fresh player and hides the friends
        // label until players load again.
        player = null;
        friends = null;
        friendsJson = null;
      }

      if (GUILayout.Button("ShowAchievement", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.ShowAchievement();
      }

      if (GUILayout.Button("ShowLeaderboard", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.ShowLeaderboard();
      }

      if (GUILayout.Button("ShowInvitation", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.ShowInvitationInbox();
      }

      if (GUILayout.Button("InvitePlayers", GUILayout.Width(100), GUILayout.Height(50))) {
        // Asks for at least 1 and at most 3 other players.
        GPGSAndroid.InvitePlayers(1, 3);
      }

      if (GUILayout.Button("DismissWaitUI", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.DismissWaitingRoom();
      }

      if (GUILayout.Button("LeaveRoom", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.LeaveRoom();
      }

      if (GUILayout.Button("LoadFirends", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.LoadInvitablePlayers();
      }
    } else {
      if (GUILayout.Button("SignIn", GUILayout.Width(100), GUILayout.Height(50))) {
        GPGSAndroid.SignIn();
      }
    }

    GUILayout.EndVertical();
  }
}
