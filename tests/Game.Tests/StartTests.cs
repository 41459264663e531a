/*
 * Drives the game through one Play session per test, sending text commands and checking the text
 * screens they return. A new player picks Germany and reaches Level2, a player who already chose
 * the Soviet side returns to Level2 and falls back to Level1 with an error alert once the server
 * stops, and a server started with "other-key" gives an alert, after which a restarted server lets
 * calls continue. The assembly attribute makes xUnit run test collections one after another.
 */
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
        public void NewPlayerChoosesACountryAndLandsInTheMainMenu()
        {
            using (var play = new Play("start-new-player"))
            {
                string level1 = play.Run("wait 2", "screen");
                Assert.Contains("scene: Level1", level1);
                Assert.Contains("data Level1.Loading.VersionText = 1.0", level1);
                Assert.Contains("sprite UI/Level1/CountryPopup/Germany", level1);
                string level2 = play.Type("click Level1.Country.OnGermanyClick", "wait 3", "screen");
                Assert.Contains("scene: Level2", level2);
                Assert.Contains("data Main.Player.Silver = 1000", level2);
                Assert.Contains("data Main.MainPage.UnitLevel = 1", level2);
                Assert.Contains("data Main.MainPage.UnitPopulation = 1", level2);
                // The first file in the session's server folder must hold country 2 after the
                // Germany click.
                Assert.Contains("\"country\": 2", File.ReadAllText(Directory.GetFiles(Path.Combine(play.Folder, "server"))[0]));
            }
        }

        [Fact]
        public void SavedPlayerStartsInTheMainMenuAndAStoppedServerShowsTheAlert()
        {
            using (var play = new Play("start-saved-player"))
            {
                // This run makes the choice; the next run checks the state the player comes back
                // to.
                play.Run("wait 2", "click Level1.Country.OnSovietClick", "wait 3");
                string menu = play.Run("wait 3", "screen");
                Assert.Contains("scene: Level2", menu);
                Assert.Contains("data Main.Player.Iron = 500", menu);
                // With the server stopped, the screen drops back to Level1 with an ERROR title.
                play.StopServer();
                string alert = play.Run("wait 3", "screen");
                Assert.Contains("scene: Level1", alert);
                Assert.Contains("data AlertPopup.TitleText = ERROR", alert);
            }
        }

        [Fact]
        public void AReplyThatCantBeReadShowsTheAlertAndLaterCallsGoOn()
        {
            using (var play = new Play("start-other-key"))
            {
                play.StopServer();
                // Replies from a server started with "other-key" can't be read, so the alert shows
                // -32600.
                play.StartServer("other-key");
                string alert = play.Run("wait 3", "screen");
                Assert.Contains("data AlertPopup.TitleText = ERROR", alert);
                Assert.Contains("data AlertPopup.MsgText = -32600", alert);
                play.StopServer();
                play.StartServer();
                // After a default restart, dismissing the alert brings back the country popup,
                // showing later calls succeed.
                string country = play.Type("click UI/AlertPopup/Button", "wait 3", "screen");
                Assert.Contains("sprite UI/Level1/CountryPopup/Germany", country);
            }
        }
    }
}
