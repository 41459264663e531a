/*
 * Forwards C# calls to the current Android activity, calling Java methods by name through
 * AndroidJavaObject. The activity is looked up once in the static constructor and kept in _plugin.
 * Every method first checks the platform and, off Android, does nothing: void methods return, and
 * queries return false, null or -1, so the same code runs in the editor. Achievement and
 * leaderboard calls first check sign-in; if signed out they start sign-in and drop the request, so
 * the caller must repeat it later.
 */
using System;
using UnityEngine;

public class GPGSAndroid
{
  /// <summary>
  /// Stays null off Android; the platform guard in every method keeps it from being dereferenced
  /// there.
  /// </summary>
  static AndroidJavaObject _plugin;

  /// <summary>
  /// Runs once, before the first use of any member, so _plugin is set before any call.
  /// </summary>
  static GPGSAndroid() {
    if (Application.platform != RuntimePlatform.Android)
      return;
    // Only the class handle is disposed; the activity object is kept in _plugin for the life of
    // the app.
    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
      _plugin = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }
  }

  public static void SignIn() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSignIn");
  }

  public static void SignOut() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSignOut");
  }

  public static bool IsSigndIn() {
    if (Application.platform != RuntimePlatform.Android)
      return false;
    return _plugin.Call<bool>("UnityCallIsSigndIn");
  }

  /// <summary>
  /// Copies the three getters into a managed GPGPlayer, so callers never hold a Java reference.
  /// </summary>
  public static GPGPlayer GetPlayerInfo() {
    if (Application.platform != RuntimePlatform.Android)
      return null;
    GPGPlayer result = new GPGPlayer();

    // The Java player object is disposed once its three getters are called across JNI.
    using (AndroidJavaObject player = _plugin.Call<AndroidJavaObject>("UnityCallGetPlayerInfo")) {

      result.playerName         = player.Call<String>("getDisplayName");
      result.playerId           = player.Call<String>("getPlayerId");
      result.retrievedTimestamp = player.Call<long>("getRetrievedTimestamp");
    }

    return result;
  }

  /// <summary>
  /// If signed out, this starts sign-in instead and the achievements UI is not shown; the next call
  /// after sign-in shows it. The five methods below follow the same pattern.
  /// </summary>
  public static void ShowAchievement() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallShowAchievements");
    }
  }

  public static void UnlockAchievement(String achievementId) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallUnlockAchievement", achievementId);
    }
  }

  /// <summary>
  /// percent is forwarded unchanged as a Java int, with no range check on this side.
  /// </summary>
  public static void IncrementAchievement(String achievementId, int percent) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallIncrementAchievement", achievementId, percent);
    }
  }

  public static void ShowLeaderboard() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallShowLeaderboard");
    }
  }

  /// <summary>
  /// Uses the same Java method name as the no-argument overload, adding the id as an argument.
  /// </summary>
  public static void ShowLeaderboard(String leaderboardId) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallShowLeaderboard", leaderboardId);
    }
  }

  public static void UpdatePlayerScore(String leaderboardId, int score) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    if (!IsSigndIn()) {
      SignIn();
    }
    else {
      _plugin.Call("UnityCallUpdatePlayerScore", leaderboardId, score);
    }
  }

  /// <summary>
  /// Unlike the achievement and leaderboard calls, this and the room methods below forward without
  /// checking sign-in.
  /// </summary>
  public static void ShowInvitationInbox() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallShowInvitationInbox");
  }

  /// <summary>
  /// exclusiveBitMask is an Int64, so it reaches Java as a long.
  /// </summary>
  public static void StartQuickGame(int minPlayers, int maxPlayers, Int64 exclusiveBitMask) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallStartQuickGame", minPlayers, maxPlayers, exclusiveBitMask);
  }

  public static void InvitePlayers(int minPlayers, int maxPlayers) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallInvitePlayers", minPlayers, maxPlayers);
  }

  public static void DismissWaitingRoom() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallDismissWaitingRoom");
  }

  /// <summary>
  /// The message string is forwarded unchanged; the four send methods differ only in the Java
  /// method called and whether a participant id is added.
  /// </summary>
  public static void SendUnreliableRealTimeMessageToAll(String message) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSendUnreliableRealTimeMessageToAll", message);
  }

  public static void SendReliableRealtimeMessageToAll(String message)
  {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSendReliableRealtimeMessageToAll", message);
  }

  public static void SendUnreliableRealTimeMessage(String message, String participantId) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSendUnreliableRealTimeMessage", message, participantId);
  }

  public static void SendReliableRealtimeMessage(String message, String participantId) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallSendReliableRealtimeMessage", message, participantId);
  }

  public static void LeaveRoom() {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("UnityCallLeaveRoom");
  }

  /// <summary>
  /// Returns the Java string array as is; null off Android.
  /// </summary>
  public static String[] GetParticipantsId() {
    if (Application.platform != RuntimePlatform.Android)
      return null;
    return _plugin.Call<string[]>("UnityCallGetParticipantsId");
  }

  public static String GetOwnParticipantId() {
    if (Application.platform != RuntimePlatform.Android)
      return null;
    return _plugin.Call<string>("UnityCallGetOwnParticipantId");
  }

  public static void LoadInvitablePlayers() {
    if (Application.platform != RuntimePlatform.Android)
      return;
    _plugin.Call("UnityCallLoadInvitablePlayers");
  }

  /// <summary>
  /// The two ShowAlert overloads call one Java name with five or four strings, so the Java side
  /// must accept both argument counts.
  /// </summary>
  public static void ShowAlert(string title, string msg, string positiveButton, string neutralButton, string negativeButton) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("ShowAlert", title, msg, positiveButton, neutralButton, negativeButton);
  }

  public static void ShowAlert(string title, string msg, string positiveButton, string negativeButton) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("ShowAlert", title, msg, positiveButton, negativeButton);
  }

  /// <summary>
  /// The default duration of 0 is forwarded unchanged.
  /// </summary>
  public static void ShowToast(string text, int duration = 0) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("ShowToast", text, duration);
  }

  /// <summary>
  /// With the defaults, singleLine is true and maxLength is 16.
  /// </summary>
  public static void ShowAlertPrompt(string title, string msg, string promptHint, string promptText, string positiveButton, string negativeButton, bool singleLine = true, int maxLength = 16) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("ShowAlertPrompt", title, msg, promptHint, promptText, positiveButton, negativeButton, singleLine, maxLength);
  }

  /// <summary>
  /// Off Android returns -1 without scheduling anything; on Android returns the Java int result,
  /// for example for secondsFromNow 60 passed as a Java long.
  /// </summary>
  public static int ScheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText) {
    if (Application.platform != RuntimePlatform.Android)
      return -1;
    return _plugin.Call<int>("ScheduleNotification", secondsFromNow, title, subtitle, tickerText);
  }

  public static void CancelNotification(int notificationId) {
    if (Application.platform != RuntimePlatform.Android)
        return;
    _plugin.Call("CancelNotification", notificationId);
  }

  /// <summary>
  /// Both locale queries return null off Android.
  /// </summary>
  public static string GetCurrentLanguage() {
    if (Application.platform != RuntimePlatform.Android)
      return null;
    return _plugin.Call<string>("GetCurrentLanguage");
  }

  public static string GetCurrentCountry() {
    if (Application.platform != RuntimePlatform.Android)
      return null;
    return _plugin.Call<string>("GetCurrentCountry");
  }
}
