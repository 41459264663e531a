// Stands in for the Java side of the Google Play Games plugin on the game's activity
// (com.unity3d.player.UnityPlayerActivity): sign-in of the local player (kept over restarts),
// achievements, invitable players, a room of the local player alone, native alerts, prompts and
// local notifications, answering through UnitySendMessage to the "GPGSManager" object as the Java
// plugin does.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.unity3d.player
{
    using Player = com.google.android.gms.games.Player;

    public partial class UnityPlayerActivity
    {
        private const string Receiver = "GPGSManager";

        /// <summary>
        /// The signed-in player, kept in the data folder (google-account.json) as the phone keeps
        /// the account: the next start of the game finds it signed in.
        /// </summary>
        private Player signedInPlayer
        {
            get
            {
                string path = Application.persistentDataPath + "/google-account.json";
                Dictionary<string, object> kept = File.Exists(path) ? MiniJsonCore.Parse(File.ReadAllText(path), false) as Dictionary<string, object> : null;
                return kept == null ? null : new Player(kept["id"].ToString(), kept["name"].ToString(), Convert.ToInt64(kept["time"]));
            }
            set
            {
                string path = Application.persistentDataPath + "/google-account.json";
                if (value == null)
                {
                    File.Delete(path);
                    return;
                }
                Dictionary<string, object> kept = new Dictionary<string, object>();
                kept["id"] = value.getPlayerId();
                kept["name"] = value.getDisplayName();
                kept["time"] = value.getRetrievedTimestamp();
                File.WriteAllText(path, MiniJsonCore.Serialize(kept));
            }
        }

        private int lastNotificationId;
        private bool inRoom;
        private PhoneDialog waitingRoom;

        /// <summary>Achievement ids unlocked by the signed-in player.</summary>
        public readonly HashSet<string> UnlockedAchievements = new HashSet<string>();

        public void UnityCallSignIn()
        {
            // Sign-in succeeds at once with the settings' account and shows no dialog. Real Play
            // Games sign-in can fail or be cancelled, and this stub never reports either.
            signedInPlayer = new Player(AndroidPhone.Setting("id", "local-player"),
                                        AndroidPhone.Setting("name", "Player"),
                                        DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            UnityPlayer.UnitySendMessage(Receiver, "onSignInSucceeded", signedInPlayer.getPlayerId());
        }

        public void UnityCallSignOut()
        {
            signedInPlayer = null;
        }

        public bool UnityCallIsSigndIn()
        {
            return signedInPlayer != null;
        }

        public Player UnityCallGetPlayerInfo()
        {
            return signedInPlayer;
        }

        public void UnityCallShowAchievements()
        {
            AndroidPhone.Show("achievements", "Achievements", string.Join(", ", UnlockedAchievements), null, null);
        }

        public void UnityCallUnlockAchievement(string achievementId)
        {
            // Unlocked achievements are kept in memory only, so they are gone after a restart.
            // Play Games keeps them for the account across sessions.
            UnlockedAchievements.Add(achievementId);
        }

        public void UnityCallShowLeaderboard()
        {
            // The leaderboard screen here shows no scores.
            AndroidPhone.Show("leaderboard", "Leaderboards", "", null, null);
        }

        /// <summary>Nobody has invited this phone: the inbox is empty; backing out cancels it.</summary>
        public void UnityCallShowInvitationInbox()
        {
            AndroidPhone.Show("invitations", "Invitations", "", new string[] { "Back" },
                delegate(int button, string text) { UnityPlayer.UnitySendMessage(Receiver, "OnInvitationCancelled", ""); });
        }

        /// <summary>
        /// The player picker: auto-match creates a room, cancel answers OnInvitePlayersCancelled.
        /// </summary>
        public void UnityCallInvitePlayers(int minPlayers, int maxPlayers)
        {
            AndroidPhone.Show("invite", "Invite players", string.Format("{0}-{1} players", minPlayers, maxPlayers),
                new string[] { "Auto-match", "Cancel" },
                delegate(int button, string text)
                {
                    if (button == 0)
                    {
                        CreateRoom(minPlayers, maxPlayers);
                    }
                    else
                    {
                        UnityPlayer.UnitySendMessage(Receiver, "OnInvitePlayersCancelled", "");
                    }
                });
        }

        /// <summary>
        /// No other phone is here, so the room holds the local player only and its waiting room
        /// waits for the others until it is dismissed or left.
        /// </summary>
        private void CreateRoom(int minPlayers, int maxPlayers)
        {
            if (signedInPlayer == null)
            {
                UnityPlayer.UnitySendMessage(Receiver, "onRoomCreatedFailed", "not signed in");
                return;
            }
            inRoom = true;
            UnityPlayer.UnitySendMessage(Receiver, "onRoomJoinedOrCreated", "");
            UnityPlayer.UnitySendMessage(Receiver, "onConnectedToRoom", "");
            waitingRoom = AndroidPhone.Show("waiting", "Waiting room",
                string.Format("{0} joined, waiting for {1}-{2} more", signedInPlayer.getDisplayName(), minPlayers, maxPlayers),
                new string[] { "Leave room" }, delegate(int button, string text) { UnityCallLeaveRoom(); });
        }

        public void UnityCallDismissWaitingRoom()
        {
            if (waitingRoom != null)
            {
                waitingRoom.Open = false;
            }
        }

        public void UnityCallLeaveRoom()
        {
            UnityCallDismissWaitingRoom();
            if (inRoom)
            {
                inRoom = false;
                UnityPlayer.UnitySendMessage(Receiver, "onLeftRoom", "");
            }
        }

        /// <summary>Answers the friends of the settings file as the plugin's JSON rows.</summary>
        public void UnityCallLoadInvitablePlayers()
        {
            if (signedInPlayer == null)
            {
                UnityPlayer.UnitySendMessage(Receiver, "onPlayersLoadedFailed", "not signed in");
                return;
            }
            List<object> rows = new List<object>();
            Dictionary<string, object> settings = AndroidPhone.Settings();
            List<object> friends = settings.ContainsKey("friends") ? settings["friends"] as List<object> : null;
            if (friends != null)
            {
                foreach (object o in friends)
                {
                    Dictionary<string, object> friend = o as Dictionary<string, object>;
                    if (friend == null || !friend.ContainsKey("id"))
                    {
                        continue;
                    }
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    row["playerId"] = friend["id"];
                    row["playerName"] = friend.ContainsKey("name") ? friend["name"] : friend["id"];
                    row["retrievedTimestamp"] = signedInPlayer.getRetrievedTimestamp();
                    rows.Add(row);
                }
            }
            UnityPlayer.UnitySendMessage(Receiver, "onPlayersLoadedSucceeded", MiniJsonCore.Serialize(rows));
        }

        /// <summary>An empty button label means no such button.</summary>
        public void ShowAlert(string title, string msg, string positiveButton, string negativeButton)
        {
            List<string> buttons = new List<string>();
            if (!string.IsNullOrEmpty(positiveButton))
            {
                buttons.Add(positiveButton);
            }
            if (!string.IsNullOrEmpty(negativeButton))
            {
                buttons.Add(negativeButton);
            }
            string[] labels = buttons.ToArray();
            AndroidPhone.Show("alert", title, msg, labels,
                delegate(int button, string text) { UnityPlayer.UnitySendMessage(Receiver, "onAlertButtonClicked", labels[button]); });
        }

        public void ShowAlertPrompt(string title, string msg, string promptHint, string promptText, string positiveButton, string negativeButton, bool singleLine, int maxLength)
        {
            // The prompt hint and the single-line flag are ignored. The length limit is applied
            // only by cutting the answered text, not while it is typed.
            PhoneDialog dialog = AndroidPhone.Show("prompt", title, msg, new string[] { positiveButton, negativeButton },
                delegate(int button, string text)
                {
                    if (text.Length > maxLength)
                    {
                        text = text.Substring(0, maxLength);
                    }
                    UnityPlayer.UnitySendMessage(Receiver, "promptFinishedWithText", text);
                });
            dialog.PromptText = promptText;
        }

        public int ScheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            PhoneNotification notification = new PhoneNotification();
            notification.Title = title;
            notification.Subtitle = subtitle;
            notification.TickerText = tickerText;
            notification.SecondsFromNow = secondsFromNow;
            notification.ScheduledAt = DateTime.Now;
            lastNotificationId++;
            // The notification is only recorded under its id and is never posted. Android shows a
            // scheduled notification when its time comes.
            AndroidPhone.Notifications[lastNotificationId] = notification;
            return lastNotificationId;
        }

        public void CancelNotification(int notificationId)
        {
            if (AndroidPhone.Notifications.Remove(notificationId))
            {
                Debug.Log("Phone cancels notification " + notificationId);
            }
        }
    }
}
