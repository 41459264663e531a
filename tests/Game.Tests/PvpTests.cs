/*
 * PvP tests from the main menu. SetPlayer edits stored players while the server is stopped, and
 * the tests then drive one or two Launchers: the in-process session through Play, and a second
 * Launcher run as a separate dotnet process (Second) that takes commands on standard input.
 * Together alternates short waits in both, so their simulated clocks stay in step during a shared
 * battle. Checks read each Launcher's screen, the engine log and the saved player file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// PvP from the main menu: the entry fee, matching over the Photon relay, the battle and its result.
    public class PvpTests
    {
        /// The stored player's headquarters, workshop, gold, diamonds and six trained riflemen.
        static void SetPlayer(Play play, string alias, int headquarter, int silver, int gold)
        {
            // Every player file is read, and only the one whose userAlias matches is changed and
            // written back.
            foreach (string file in Directory.GetFiles(Path.Combine(play.Folder, "server"), "*.json"))
            {
                var p = JsonNode.Parse(File.ReadAllText(file));
                if ((string)p["userAlias"] != alias) continue;
                p["headquarter"]["level"] = headquarter;
                p["airforceWorkshop"]["level"] = 1;
                p["silver"] = silver;
                p["gold"] = gold;
                // The whole trainingCamp object is replaced, so only GE1 is left in it.
                p["trainingCamp"] = JsonNode.Parse("{\"GE1\":{\"swt\":\"0\",\"stt\":\"0\",\"wc\":\"0\",\"rc\":\"6\"}}");
                File.WriteAllText(file, p.ToJsonString());
            }
        }

        /// A second Launcher process on the same server, fed commands on its standard input.
        sealed class Second : IDisposable
        {
            readonly Process process;

            public Second(Play play)
            {
                // dotnet, given the Launcher assembly path as its first argument, runs that
                // Launcher; both streams are redirected so the test can talk to it.
                var info = new ProcessStartInfo("dotnet")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                // A device of its own and a data folder of its own make this Launcher a second
                // player on the same server and relay.
                foreach (string a in new[]
                {
                    typeof(Launcher.Session).Assembly.Location,
                    "--server", "http://127.0.0.1:" + play.Port, "--photon", "127.0.0.1:" + play.PhotonPort,
                    "--key", "test-rpc-key", "--filekey", "test-file-key", "--device", "second-device",
                    "--data", Path.Combine(play.Folder, "second"), "--content", play.Content,
                })
                    info.ArgumentList.Add(a);
                process = Process.Start(info);
                // Waits for the first output line and drops it, so it doesn't end up in the first
                // command's output.
                process.StandardOutput.ReadLine();
            }

            /// One command; its output ends where the marker's answer starts.
            public string Type(string command)
            {
                process.StandardInput.WriteLine(command);
                // The marker is not a command, so the Launcher answers "unknown command:
                // end-of-output"; reading stops at that line, or earlier if the output closes.
                process.StandardInput.WriteLine("end-of-output");
                var text = new StringBuilder();
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null && line != "unknown command: end-of-output") text.AppendLine(line);
                return text.ToString();
            }

            public void Dispose()
            {
                // Asks the process to quit and kills it if it hasn't exited within 5 s.
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(5000)) process.Kill();
                process.Dispose();
            }
        }

        [Fact]
        public void AloneThePlayerFightsTheRobotAfterTheWait()
        {
            using (var play = Play.Menu("pvp-robot"))
            {
                play.StopServer();
                // Headquarters level 2, 1000 gold and 50 diamonds.
                SetPlayer(play, "Player1", 2, 1000, 50);
                play.StartServer();
                // A new session loads the edited player from the restarted server.
                play.Run("wait 3");
                string matching = play.Type("click UI/Main/MainPanel/PvpButton", "wait 1", "click UI/PvpAlertPopup/Ok", "wait 5", "screen");
                // Entering PvP takes 100 gold (1000 to 900), and the search can be cancelled while
                // it waits.
                Assert.Contains("data PvpMatchingPopup.Player.Silver = 900", matching);
                Assert.Contains("data PvpMatchingPopup.ShowCancel = True", matching);

                // With no other player searching, after 45 s the match starts against a robot,
                // which the log shows as AI_Robot Start.
                string battle = play.Type("wait 45", "screen");
                Assert.Contains("scene: NetMission", battle);
                Assert.Contains("AI_Robot Start", EngineHost.Log);
                Assert.Contains("\"silver\": 900", File.ReadAllText(Directory.GetFiles(Path.Combine(play.Folder, "server"))[0]));
                string result = "";
                // Polls up to 30 times, 10 s each, for the result.
                for (int i = 0; i < 30 && !result.Contains("data GameReward.Title"); i++) result = play.Type("wait 10", "screen");
                Assert.Contains("data GameReward.Title = DEFEAT!", result);
                Assert.Contains("\"totalGameTimes\": 1", File.ReadAllText(Directory.GetFiles(Path.Combine(play.Folder, "server"))[0]));
            }
        }

        [Fact]
        public void WithoutEnoughGoldAndDiamondsThePlayerIsRefused()
        {
            using (var play = Play.Menu("pvp-refused"))
            {
                play.StopServer();
                // 50 gold and no diamonds, too little for either way of paying.
                SetPlayer(play, "Player1", 2, 50, 0);
                play.StartServer();
                string alert = play.Run("wait 3", "click UI/Main/MainPanel/PvpButton", "wait 1", "click UI/PvpAlertPopup/Ok", "wait 1", "screen");
                Assert.Contains("data AlertPopup.TitleText = YOU NEED MORE GOLD", alert);
                // Accepting the gold alert tries diamonds instead, which are lacking too; gold
                // stays 50 and no matching starts.
                string refused = play.Type("click AlertPopup.OnButtonClicked", "wait 1", "screen");
                Assert.Contains("data AlertPopup.TitleText = NOT ENOUGH DIAMOND", refused);
                Assert.Contains("data Main.Player.Silver = 50", refused);
                Assert.DoesNotContain("data PvpMatchingPopup", refused);
            }
        }

        /// Both Launchers step the same simulated time, one short step each in turn, until `done`
        /// holds or the seconds run out.
        static void Together(Play play, Second second, float seconds, Func<bool> done)
        {
            // t counts simulated seconds, so 60 s allows at most 300 rounds; done is checked
            // before each round and may send screen commands of its own.
            for (float t = 0; t < seconds && !done(); t += 0.2f)
            {
                play.Type("wait 0.2");
                second.Type("wait 0.2");
                System.Threading.Thread.Sleep(1);
            }
        }

        [Fact]
        public void TwoLaunchersMeetInARoomAndBothShowTheResult()
        {
            using (var play = Play.Menu("pvp-two-players"))
            {
                // This first run only creates Player2 by choosing the Soviet side; it is closed
                // before the server stops.
                using (var second = new Second(play))
                {
                    second.Type("wait 2");
                    second.Type("click Level1.Country.OnSovietClick");
                    second.Type("wait 3");
                }
                // The joining player needs headquarters 4 or more, the room's owner within one level (PvpPageLogic.GetRoom).
                play.StopServer();
                SetPlayer(play, "Player1", 4, 1000, 50);
                SetPlayer(play, "Player2", 4, 1000, 50);
                play.StartServer();
                // A new second process after the restart loads the edited Player2.
                using (var second = new Second(play))
                {
                    play.Run("wait 3");
                    second.Type("wait 3");
                    // The first player starts searching 4 s before the second presses PvP.
                    play.Type("click UI/Main/MainPanel/PvpButton", "wait 1", "click UI/PvpAlertPopup/Ok", "wait 4");
                    second.Type("click UI/Main/MainPanel/PvpButton");
                    second.Type("wait 1");
                    second.Type("click UI/PvpAlertPopup/Ok");
                    // Steps both until the second's battle clock shows 04:5x, so the battle has
                    // begun there.
                    Together(play, second, 60, () => second.Type("screen").Contains("data InGameUI.Time = 04:5"));
                    string a = play.Type("screen"), b = second.Type("screen");
                    Assert.Contains("scene: NetMission", a);
                    Assert.Contains("data InGameUI.EnemyName = Player2", a);
                    Assert.Contains("data InGameUI.EnemyName = Player1", b);

                    // Only A deploys, so B's side shows just the copy of A's squad.
                    play.Type("click FightUI/InGameUI/BattlePanel/BuildBar/Grid/01_GE1");
                    // B's copy of A's squad walks as A sends its moves.
                    Together(play, second, 3, () => false);
                    Assert.Contains("GE1 B hp 100/100 Move x -1", second.Type("screen"));
                    // Steps for up to 200 s until both show a result.
                    Together(play, second, 200, () => play.Type("screen").Contains("data GameReward.Title") && second.Type("screen").Contains("data GameReward.Title"));
                    Assert.Contains("data GameReward.Title = VICTORY!", play.Type("screen"));
                    Assert.Contains("data GameReward.Title = DEFEAT!", second.Type("screen"));
                    // The winner is shown 20 PvP points 5 s later.
                    Assert.Contains("data GameReward.VsPoint = +20", play.Type("wait 5", "screen"));
                }
            }
        }
    }
}
