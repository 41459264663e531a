using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using Launcher;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// A story battle started as the map's scout button starts it, fought through the units' own classes.
    public class FightTests
    {
        static Session StartBattle([CallerFilePath] string source = "")
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-fight");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            var session = new Session(Settings.Parse(new[] { "--server", "http://127.0.0.1:9", "--data", data, "--content", Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "..")) }));
            session.Start();
            session.Execute("wait 4");
            // Until Level2's map is built: the persistent commander and the loader the map scene holds,
            // and a profile with trained riflemen and the open city g1.
            new GameObject("PlayerCommander2D").AddComponent<PlayerCommander2D>();
            new GameObject("LoadingUtil").AddComponent<LoadingUtil>();
            EngineHost.Step();
            var profile = new Hashtable();
            profile["userId"] = "u1";
            profile["userAlias"] = "Tester";
            profile["country"] = (int)Country.DE;
            profile["trainingCamp"] = "{\"GE1\":{\"swt\":\"0\",\"stt\":\"0\",\"wc\":\"0\",\"rc\":\"6\"}}";
            profile["cities"] = "[{\"id\":\"g1\",\"lv\":\"1\",\"active\":\"1\",\"cap\":\"0\",\"capT\":\"0\",\"capSum\":\"0\",\"isOpen\":\"1\",\"gainT\":\"0\"}]";
            Player.Instance.ImportUserInfoFromHashtable(profile);
            var scout = new GameObject("g1").AddComponent<ScoutButton>();
            scout.cityId = "g1";
            scout.SendMessage("OnClick");
            session.Execute("wait 5");
            return session;
        }

        [Fact]
        public void BattleFromScoutShowsPreviewDeploysAndEndsWhenTheEnemyReachesOurBase()
        {
            Session session = StartBattle();
            string preview = session.Execute("screen");
            Assert.Contains("scene: SingleMission", preview);
            Assert.Contains("data InGameUI.EnemyName = Enemy", preview);
            Assert.Contains(" B hp ", preview);

            Assert.StartsWith("clicked", session.Execute("click FightUI/InGameUI/PreviewPanel/Attack"));
            session.Execute("wait 3");
            Assert.StartsWith("clicked", session.Execute("click FightUI/InGameUI/BattlePanel/BuildBar/Grid/01_GE1"));
            session.Execute("wait 1");
            string battle = session.Execute("screen");
            Assert.Contains("label FightUI/InGameUI/BattlePanel/BuildBar/Grid/01_GE1/Sum", battle);
            Assert.Contains("data InGameUI.Time = 04:5", battle);
            Assert.Contains("GE1 A hp 100/100", battle);

            session.Execute("wait 20");
            Assert.True(GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame));
            Assert.Contains(EngineHost.Log, line => line.Contains("Model_Profile:LoseMission"));
        }
    }
}
