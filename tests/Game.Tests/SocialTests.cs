/*
 * Plays the main menu's social pages by typing commands into the play and reading back the screen
 * text, the engine log and the server's saved player files. A test that needs several players
 * calls Device once per player. Each call starts a new session against the same server and makes
 * it the play's session, so later commands go to the newest device. Saved reads the server's
 * player files and SetSaved edits them; SetSaved is used only between StopServer and StartServer.
 */
using System.IO;
using System.Linq;
using Launcher;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The main menu's social pages (achievements, leaderboard, Facebook, profile, VS rating, settings,
    /// change name, log in or register, daily bonus) and the alerts, each from the menu's buttons.
    public class SocialTests : System.IDisposable
    {
        /// The accounts these tests sign in stay out of the next test's player and phone.
        public void Dispose()
        {
            // xUnit disposes the class after each test, so a user id or Google sign-in left by
            // Device or a login does not carry into the next test.
            Player.Instance.UserId = null;
            GPGSAndroid.SignOut();
        }

        /// A player on its own phone (device, Google and Facebook accounts), started into the main
        /// menu as a new DE player; the play's later commands go to it. The phone is a new process:
        /// its Player starts with the device's id and its Google account signed out.
        static string Device(Play play, string name, string phone = null, string facebook = null)
        {
            // Each device keeps its own data folder under the play's folder. The optional phone
            // and Facebook account files are written there before the session starts.
            string data = Path.Combine(play.Folder, name);
            Directory.CreateDirectory(data);
            if (phone != null) File.WriteAllText(Path.Combine(data, "phone.json"), phone);
            if (facebook != null) File.WriteAllText(Path.Combine(data, "facebook.json"), facebook);
            // The session points at the play's running server and Photon ports, so every device
            // shares one server and its saved players.
            play.Session = new Session(Settings.Parse(new[]
            {
                "--server", "http://127.0.0.1:" + play.Port, "--photon", "127.0.0.1:" + play.PhotonPort,
                "--key", "test-rpc-key", "--filekey", "test-file-key", "--data", data, "--device", name, "--content", play.Content,
            }));
            play.Session.Start();
            // The new process's Player takes the device id as its user id, and the Google account
            // starts signed out with an empty shown list.
            Player.Instance.UserId = MonoSingleton<DeviceInfo>.inst.DeviceId;
            GPGSAndroid.SignOut();
            AndroidPhone.Shown.Clear();
            // Waits, picks Germany and waits for the menu; returns whatever text those commands
            // printed.
            return play.Type("wait 2", "click Level1.Country.OnGermanyClick", "wait 3");
        }

        static string Saved(Play play, string alias)
        {
            // Reads every server file and returns the one whose JSON holds this alias; Single
            // throws if none or several match. The match relies on the saved layout having a space
            // after the colon.
            return Directory.GetFiles(Path.Combine(play.Folder, "server")).Select(File.ReadAllText).Single(f => f.Contains("\"userAlias\": \"" + alias + "\""));
        }

        static void SetSaved(Play play, string field, int value)
        {
            // Single throws unless the server folder holds exactly one file, so this fits plays
            // with a single player.
            string file = Directory.GetFiles(Path.Combine(play.Folder, "server")).Single();
            // Replaces every "field": digits pair in the file; only a run of digits after the
            // colon is matched.
            string json = System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), "\"" + field + "\": \\d+", "\"" + field + "\": " + value);
            File.WriteAllText(file, json);
        }

        [Fact]
        public void ClaimingAnAchievementPaysItAndTheLevelItBringsUnlocksTheNextWithItsBanner()
        {
            using (var play = Play.Menu("social-achievement"))
            {
                play.StopServer();
                // rankCredit 250 and exp 4400 put the player where row 5 is claimable and row 10
                // shows 9/10.
                SetSaved(play, "rankCredit", 250);
                SetSaved(play, "exp", 4400);
                play.StartServer();
                play.Run("wait 3", "click UI/Main/MainPanel/LeaderboardButton", "wait 2", "click UI/FirstMask/Button", "wait 1");
                string page = play.Type("click UI/Main/MainPanel/AchievementButton", "wait 1", "screen");
                Assert.Contains("data AchievementPopup.Achievement.AchievementTable[5].AchievementStarNum = 1", page);
                Assert.Contains("data AchievementPopup.Achievement.AchievementTable[5].CanReceiveReward = True", page);
                Assert.Contains("data AchievementPopup.Achievement.AchievementTable[10].AchievementProgressText = 9/10", page);

                // Clicks the Receive button in the row whose data index is 5, found among the
                // list's item contexts; the assertion requires Click to report success.
                var row = GameObject.Find("UI/AchievementPopup/List").GetComponentsInChildren<NguiItemDataContext>().Single(r => r.Index == 5);
                Assert.True(UICamera.Click(row.transform.Find("Receive").gameObject));
                string claimed = play.Type("wait 0.5", "screen");
                Assert.Contains("label UI/TxtMsgPage/Msg0: Achievement reward: 10 diamonds", claimed);
                // The 10 diamonds on the starting 50 make 60, and the server saves 60 as well.
                Assert.Contains("data Main.Player.Gold = 60", claimed);
                // The level the reward brings unlocks the next achievement, whose banner shows
                // Veteran.
                Assert.Contains("label UI/AchievementUnlock/Name: Veteran", claimed);
                Assert.Contains("\"gold\": 60", Saved(play, "Player1"));

                // After 4 s the banner is gone, and the GooglePlay button shows the phone's
                // achievement list instead.
                string phone = play.Type("wait 4", "click UI/Main/MainPanel/AchievementButton", "wait 1", "click UI/AchievementPopup/GooglePlay", "screen");
                Assert.DoesNotContain("UI/AchievementUnlock/Name", phone);
                Assert.Contains("log Phone shows [achievements] Achievements: ACHIEVEMENT_ID_16, ACHIEVEMENT_ID_31", phone);
            }
        }

        /// Binds the player's Google account from the profile (confirm, sign in on the phone).
        static string BindGoogle(Play play)
        {
            // Account opens the alert; its second button confirms, and the phone signs in the
            // Google account.
            return play.Type("click UI/Main/MainPanel/ProfileButton", "wait 1", "click UI/ProfilePopup/Account", "click AlertPopup.OnButton2Clicked", "wait 2", "screen");
        }

        [Fact]
        public void LeaderboardRanksTheServersPlayersAndListsTheGoogleFriendsWithYou()
        {
            using (var play = new Play("social-leaderboard"))
            {
                // ivan binds g-ivan first and becomes Player1. hans, the second device, lists
                // g-ivan and an id no player holds as Google friends.
                Device(play, "ivan", "{\"id\":\"g-ivan\"}");
                BindGoogle(play);
                Device(play, "hans", "{\"id\":\"g-hans\",\"friends\":[{\"id\":\"g-ivan\"},{\"id\":\"g-nobody\"}]}");
                BindGoogle(play);
                // hans taps the first mask, opens the leaderboard and switches to the Friends tab.
                string board = play.Type("click UI/FirstMask/Button", "wait 1", "click UI/Main/MainPanel/LeaderboardButton", "wait 2", "click UI/LeaderboardPopup/FriendsTab", "screen");
                Assert.Contains("data LeaderboardPopup.TopPlayers.TopPlayersTable.Count = 2", board);
                Assert.Contains("data LeaderboardPopup.TopPlayers.TopPlayersTable[0].UserAlias = Player1", board);
                Assert.Contains("data LeaderboardPopup.TopPlayers.TopPlayersTable[1].UserAlias = Player2", board);
                // The Friends tab has two rows, the bound friend Player1 and the player himself;
                // g-nobody has no player and is left out.
                Assert.Contains("data LeaderboardPopup.FriendPlayers.FriendPlayersTable.Count = 2", board);
                Assert.Contains("data LeaderboardPopup.FriendPlayers.FriendPlayersTable[0].UserAlias = Player1", board);
                // The Friends tab is board 1 and the top players tab is board 0.
                Assert.Contains("data LeaderboardPopup.CurrentLeaderboard = 1", board);
                Assert.Contains("data LeaderboardPopup.CurrentLeaderboard = 0", play.Type("click UI/LeaderboardPopup/TopPlayersTab", "screen"));
            }
        }

        [Fact]
        public void FacebookButtonBindsTheSignedInUserAndUnbindsOnLogout()
        {
            using (var play = new Play("social-facebook"))
            {
                // The phone has only a Facebook account. The first tap logs in and saves its id on
                // Player1; the second logs out and saves an empty id.
                Device(play, "hans", null, "{\"id\":\"fb-hans\"}");
                play.Type("click UI/Main/MainPanel/LeaderboardButton", "wait 2", "click UI/LeaderboardPopup/Facebook", "wait 1");
                Assert.Contains("\"facebookId\": \"fb-hans\"", Saved(play, "Player1"));
                play.Type("click UI/LeaderboardPopup/Facebook", "wait 1");
                Assert.Contains("\"facebookId\": \"\"", Saved(play, "Player1"));
            }
        }

        [Fact]
        public void ProfileShowsTheStatsAndBindingAnAccountHeldElsewhereLoadsThatAccount()
        {
            using (var play = new Play("social-profile"))
            {
                // The tablet signs in the same Google account that ivan's Player1 already holds.
                Device(play, "ivan", "{\"id\":\"g-ivan\"}");
                BindGoogle(play);
                Device(play, "tablet", "{\"id\":\"g-ivan\"}");
                string profile = play.Type("click UI/Main/MainPanel/ProfileButton", "wait 1", "screen");
                Assert.Contains("data ProfilePopup.Profile.TotalTime = 00:00", profile);
                Assert.Contains("data ProfilePopup.Profile.TotalKill = 0", profile);
                // A new player owns between one and seven of the seven unit kinds, so the count is
                // matched by a pattern.
                Assert.Matches("data ProfilePopup.Profile.UnitKindOwned = [1-7]/7", profile);
                Assert.Contains("data AlertPopup.TitleText = ACCOUNT", play.Type("click UI/ProfilePopup/Account", "screen"));
                string offer = play.Type("click AlertPopup.OnButton2Clicked", "wait 2", "screen");
                Assert.Contains("data AlertPopup.TitleText = INFO", offer);
                Assert.Contains("data AlertPopup.MsgText = This account already holds the commander Player1", offer);
                // Accepting loads the held account: after 6 s the scene is Level2 and the alias is
                // Player1.
                string bound = play.Type("click AlertPopup.OnButton2Clicked", "wait 6", "screen");
                Assert.Contains("scene: Level2", bound);
                Assert.Contains("data Main.Player.UserAlias = Player1", bound);
            }
        }

        [Fact]
        public void VSRatingMarksYourBandAndBackReturnsToTheProfile()
        {
            using (var play = Play.Menu("social-vsrating"))
            {
                string rating = play.Type("click UI/Main/MainPanel/ProfileButton", "wait 1", "click UI/ProfilePopup/VSRating", "wait 1", "screen");
                // Five rating bands, with a new player marked in the first.
                Assert.Contains("data VSRatingPopup.VSRatingTable.Count = 5", rating);
                Assert.Contains("data VSRatingPopup.VSRatingTable[0].IsCurrentLevel = True", rating);
                Assert.Contains("data VSRatingPopup.VSRatingTable[1].IsCurrentLevel = False", rating);
                Assert.Contains("data VSRatingPopup.BonusSilver = 100", rating);
                string back = play.Type("click UI/VSRatingPopup/Back", "wait 1", "screen");
                // Back closes the rating page, and the profile popup is visible again.
                Assert.DoesNotContain("data VSRatingPopup", back);
                Assert.Contains("data ProfilePopup.Profile.TotalKill = 0", back);
            }
        }

        [Fact]
        public void SettingsSwitchTheMusicAndSoundAndKeepTheChoice()
        {
            using (var play = Play.Menu("social-settings"))
            {
                var music = GameObject.Find("UI/UIBackgroundMusic").GetComponent<AudioSource>();
                Assert.True(music.isPlaying);
                // One click each on Music and Sound turns both off.
                string off = play.Type("click UI/Main/MainPanel/SettingButton", "wait 1", "click UI/SettingPopup/Music", "click UI/SettingPopup/Sound", "screen");
                Assert.Contains("data SettingPopup.MusicStateText = OFF", off);
                Assert.Contains("data SettingPopup.SoundStateText = OFF", off);
                Assert.False(music.isPlaying);
                // The defaults passed to GetBool are the opposite of the expected values, so these
                // asserts pass only if the choice was stored.
                Assert.False(PersistentDataHelper.GetBool("MusicOn", true));
                Assert.False(PersistentDataHelper.GetBool("SoundOn", true));
                // Turning music on again restarts the background AudioSource and stores true.
                Assert.Contains("data SettingPopup.MusicStateText = ON", play.Type("click UI/SettingPopup/Music", "screen"));
                Assert.True(music.isPlaying);
                Assert.True(PersistentDataHelper.GetBool("MusicOn", false));
            }
        }

        [Fact]
        public void ChangeNameTakesThePromptsNameAndAnUnchangedNameSendsNothing()
        {
            using (var play = Play.Menu("social-change-name"))
            {
                // Cleared so the prompt line below can only come from this click.
                AndroidPhone.Shown.Clear();
                Assert.Contains("data ChangeNamePopup.UserAlias = Player1", play.Type("click UI/Main/MainPanel/ChangeNameButton", "wait 1", "screen"));
                Assert.Contains("phone [prompt] CHANGE YOUR NAME", play.Type("click UI/ChangeNamePopup/Input", "screen"));
                // The typed 22-character name is cut to its first 16 characters, HansTheSecondOfH,
                // on screen and in the saved record.
                string changed = play.Type("type prompt HansTheSecondOfHisName", "click UI/ChangeNamePopup/Ok", "wait 1", "screen");
                Assert.Contains("data Main.Player.UserAlias = HansTheSecondOfH", changed);
                Assert.Contains("\"userAlias\": \"HansTheSecondOfH\"", Saved(play, "HansTheSecondOfH"));
                // Counts the ChangeUserAlias calls logged so far; pressing Ok with the unchanged
                // name must not add one.
                int sent = EngineHost.Log.Count(l => l.Contains("Model_Profile:ChangeUserAlias"));
                play.Type("click UI/ChangeNamePopup/Ok", "wait 1");
                Assert.Equal(sent, EngineHost.Log.Count(l => l.Contains("Model_Profile:ChangeUserAlias")));
            }
        }

        [Fact]
        public void RegisterKeepsAliasAndPasswordAndAnotherPhoneLogsInWithThem()
        {
            using (var play = new Play("social-login"))
            {
                // A fresh device with no phone accounts, so Player1 registers by alias and
                // password.
                Device(play, "hans");
                string login = play.Type("click UI/Main/MainPanel/LoginButton", "wait 1", "screen");
                Assert.Contains("data LoginOrRegisterPopup.TitleText = Login", login);
                Assert.Contains("data LoginOrRegisterPopup.Password2Visible = False", login);
                Assert.Contains("data LoginOrRegisterPopup.TitleText = Register", play.Type("click UI/LoginOrRegisterPopup/Button2", "screen"));
                var form = GameObject.Find("UI/LoginOrRegisterPopup").GetComponent<LoginOrRegisterPageLogic>().root;
                form.UserAlias = "Hans";
                form.Password = "secret";
                // Mismatched passwords send no Register call.
                form.Password2 = "secrte";
                play.Type("click UI/LoginOrRegisterPopup/Button", "wait 1");
                Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Model_Profile:Register"));
                form.Password2 = "secret";
                play.Type("click UI/LoginOrRegisterPopup/Button", "wait 1");
                // The saved record has a password field, but it does not contain the typed text.
                Assert.Contains("\"password\": \"", Saved(play, "Hans"));
                Assert.DoesNotContain("secret", Saved(play, "Hans"));

                Device(play, "tablet");
                // On the second device an empty login form sends no Login call.
                play.Type("click UI/Main/MainPanel/LoginButton", "wait 1", "click UI/LoginOrRegisterPopup/Button", "wait 1");
                Assert.DoesNotContain(EngineHost.Log, l => l.Contains("Model_Profile:Login"));
                // Found again because the tablet's session has its own popup.
                form = GameObject.Find("UI/LoginOrRegisterPopup").GetComponent<LoginOrRegisterPageLogic>().root;
                form.UserAlias = "Hans";
                form.Password = "secret";
                // Logging in with the registered alias and password switches the tablet to Hans.
                Assert.Contains("data Main.Player.UserAlias = Hans", play.Type("click UI/LoginOrRegisterPopup/Button", "wait 1", "screen"));
            }
        }

        [Fact]
        public void RegisteringATakenAliasShowsTheServersErrorAlert()
        {
            using (var play = new Play("social-alert"))
            {
                // hans becomes Player1 and ivan Player2; ivan then tries to register the alias
                // Player1.
                Device(play, "hans");
                Device(play, "ivan");
                play.Type("click UI/Main/MainPanel/LoginButton", "wait 1", "click UI/LoginOrRegisterPopup/Button2");
                var form = GameObject.Find("UI/LoginOrRegisterPopup").GetComponent<LoginOrRegisterPageLogic>().root;
                form.UserAlias = "Player1";
                form.Password = form.Password2 = "secret";
                string alert = play.Type("click UI/LoginOrRegisterPopup/Button", "wait 1", "screen");
                Assert.Contains("data AlertPopup.TitleText = ERROR", alert);
                // The alert shows the server's error code as its message.
                Assert.Contains("data AlertPopup.MsgText = -32024", alert);
                // Closing the alert and the second mask leaves no alert, and ivan's saved alias is
                // still Player2.
                Assert.DoesNotContain("data AlertPopup", play.Type("click AlertPopup.OnButtonClicked", "click UI/SecondMask/Button", "wait 1", "screen"));
                Assert.Contains("\"userAlias\": \"Player2\"", Saved(play, "Player2"));
            }
        }

        [Fact]
        public void DailyBonusOpensItsPopupUntilTheMaskIsTapped()
        {
            using (var play = Play.Menu("social-daily"))
            {
                // Opened through the page controller directly instead of a menu button; the mask
                // tap closes it.
                MonoSingleton<PageController>.inst.ClickDailyBouns();
                Assert.Contains("sprite UI/DailyBounsPopup/Background: DailyBouns", play.Type("wait 1", "screen"));
                Assert.DoesNotContain("DailyBouns", play.Type("click UI/FirstMask/Button", "wait 1", "screen"));
            }
        }
    }
}
