using System.IO;
using Launcher;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void Level0BootsAndAsksForTheUpdateList()
        {
            var session = new Session(Settings.Parse(new[] { "--server", "http://127.0.0.1:9", "--data", Path.Combine(Path.GetTempPath(), "game-tests-level0") }));
            session.Start();
            session.Execute("wait 1");
            Assert.NotNull(GameController.Instance);
            Assert.Equal("http://127.0.0.1:9/index.php", GameController.AppConfig.gate_url);
            Assert.NotNull(GameObject.Find("GPGSManager"));
            Assert.Contains("scene: Level0", session.Execute("screen"));
            Assert.Contains(EngineHost.Log, line => line.Contains("refused"));
        }
    }
}
