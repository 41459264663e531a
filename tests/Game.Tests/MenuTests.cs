/*
 * Main menu tests, each starting from Play.Menu with a new player. They click UI paths or call
 * handlers directly by "Class.Method", move simulated time on with wait, and check both the screen
 * text and the player JSON the server saved (Saved). The player's Silver is the amount the UI
 * calls gold, and the saved "gold" field holds diamonds (50 at the start, 46 after the diamond
 * payment). The chest test stops the server, edits the saved file and restarts it, so the server
 * loads the change.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// The main menu's jobs, from the menu the Launcher reaches with a new German player (Play.Menu).
    public class MenuTests
    {
        static JsonNode Saved(Play play)
        {
            // Parses the first file in the server's data folder, one JSON file per player.
            return JsonNode.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(play.Folder, "server"))[0]));
        }

        [Fact]
        public void CarouselAndTabsShowTheCentredUnit()
        {
            using (var play = Play.Menu("menu-carousel"))
            {
                // One step right centres the MG Gunner; the Armor tab then centres the Tiger and
                // selects index 2.
                Assert.Contains("data Main.MainPage.CurrentUnitName = MG Gunner", play.Type("click UI/Main/MainPanel/RightButton", "wait 1", "screen"));
                string armor = play.Type("click UI/Main/MainPanel/ArmorTab", "wait 1", "screen");
                Assert.Contains("data Main.MainPage.CurrentUnitName = Tiger", armor);
                Assert.Contains("data Main.MainPage.CurrentSelected = 2", armor);
            }
        }

        [Fact]
        public void UnitUpgradeCompletesAfterItsTimeAndALockedUnitRefuses()
        {
            using (var play = Play.Menu("menu-unit"))
            {
                // The upgrade takes 100 gold at once (1000 to 900) and completes only after its
                // timer runs out.
                string upgrading = play.Type("click UI/Main/MainPanel/UpgradeButton", "click UI/UnitPopup/Upgrade", "wait 1", "screen");
                Assert.Contains("data UnitPopup.LevelText = Upgrading to level 2", upgrading);
                Assert.Contains("data Main.Player.Silver = 900", upgrading);
                // The 65 s wait is enough for the upgrade timer to finish.
                string done = play.Type("wait 65", "screen");
                Assert.Contains("data UnitPopup.LevelText = Level 2", done);
                Assert.Contains("data Main.MainPage.UnitLevel = 2", done);
                // The saved level lives under unitLevel, then the unit code, then level.
                Assert.Equal(2, (int)Saved(play)["unitLevel"]["GE1"]["level"]);
                // The next unit, GE2, is locked, so Upgrade shows a message naming the
                // Headquarters and opens no popup for GE2.
                string locked = play.Type("click UI/FirstMask/Button", "click UI/Main/MainPanel/RightButton", "wait 1", "click UI/Main/MainPanel/UpgradeButton", "screen");
                Assert.Contains("label UI/TxtMsgPage/Msg0: ", locked);
                Assert.Contains("Headquarters", locked);
                Assert.DoesNotContain("data UnitPopup.UnitCode = GE2", locked);
                // A second message is pushed straight through TxtMsgPage; 8 s later the
                // Headquarters message must no longer be shown.
                TxtMsgPage.PopTxtMsg("Max level reached", DataUtil.Hash("sustain", 2, "fadeout", 2));
                Assert.DoesNotContain("Headquarters", play.Type("wait 8", "screen"));
            }
        }

        [Fact]
        public void TrainingPaysPerUnitAndRefusesALockedUnit()
        {
            using (var play = Play.Menu("menu-training"))
            {
                // GE1 is added twice and reduced once, so one rifleman is paid; GE2 is refused
                // because it needs Headquarters level 2.
                string trained = play.Type("click UI/Main/MainPanel/TrainSoldier", "wait 1",
                    "click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "click UI/TrainingPopup/Scroll/Soldiers/0000GE1",
                    "click UI/TrainingPopup/Trained/Item1/Reduce", "click UI/TrainingPopup/Scroll/Soldiers/0001GE2", "wait 0.5", "screen");
                Assert.Contains("label UI/TrainingPopup/Title: TRAIN SOLDIERS(1/15)", trained);
                Assert.Contains("label UI/TrainingPopup/Trained/Item1/Count: x1", trained);
                Assert.Contains("label UI/TxtMsgPage/Msg0: Needs level 2 Headquarters.", trained);
                string own = play.Type("click UI/FirstMask/Button", "wait 1", "click UI/Main/MainPanel/OwnUnits", "wait 1", "screen");
                Assert.Contains("label UI/OwnUnitsPopup/Grid/Item(Clone)/Count: x1", own);
                // 1000 - 50 = 950: only the one rifleman kept is charged, not the two clicks.
                Assert.Equal(950, (int)Saved(play)["silver"]);
            }
        }

        [Fact]
        public void TrainedCountsFollowTheServersReply()
        {
            using (var play = Play.Menu("menu-training-reply"))
            {
                // The camp starts empty, 0 of 15.
                Assert.Contains("label UI/TrainingPopup/Title: TRAIN SOLDIERS(0/15)", play.Type("click UI/Main/MainPanel/TrainSoldier", "wait 1", "screen"));
                // Two riflemen are trained, the popup is closed and opened again, and one more is
                // added; x3 shows the count kept across the reopening.
                string again = play.Type("click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "wait 1",
                    "click UI/FirstMask/Button", "wait 2", "click UI/Main/MainPanel/TrainSoldier", "wait 1",
                    "click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "wait 1", "screen");
                Assert.Contains("label UI/TrainingPopup/Trained/Item1/Count: x3", again);
            }
        }

        [Fact]
        public void ACapturedCityLeavesTheNewMissionsAndBackClearsThem()
        {
            using (var play = Play.Menu("menu-new-missions"))
            {
                // The city is won with the LeftShift W dev key, then the map is opened again from
                // the reward page.
                string won = play.Type("click UI/Main/MainPanel/TrainSoldier", "wait 1", "click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "wait 1",
                    "click UI/FirstMask/Button", "wait 2", "click UI/Main/MainPanel/PlayButton", "wait 1", "click UI/Main/MapPanel/Map/MapIcons/g1/Scout", "wait 8",
                    "click FightUI/InGameUI/PreviewPanel/Attack", "wait 3", "key LeftShift W", "wait 15",
                    "click FightUI/GameEnd/GameReward/Map", "wait 5", "screen");
                Assert.Contains("data Main.MainPage.NewMissionCtn = 1", won);
                // Going back from the map resets the new-mission count to 0.
                Assert.Contains("data Main.MainPage.NewMissionCtn = 0", play.Type("click UI/Main/MapPanel/Back", "wait 1", "screen"));
            }
        }

        [Fact]
        public void HeadquartersUpgradeWithDiamondsForTheMissingGoldRaisesItsLevel()
        {
            using (var play = Play.Menu("menu-workshop"))
            {
                // Operate2 on the headquarters icon opens the upgrade popup; with too little gold,
                // Upgrade raises the gold alert.
                string short_ = play.Type("click UI/Main/MainPanel/PlayButton", "wait 1",
                    "click UI/Main/MapPanel/Map/MapIcons/h", "click UI/Main/MapPanel/Map/MapIcons/h/Operate2", "wait 1",
                    "click UI/WorkshopUpgradePopup/Upgrade", "screen");
                Assert.Contains("data WorkshopUpgradePopup.Title = Upgrade to level 2", short_);
                Assert.Contains("data AlertPopup.TitleText = YOU NEED MORE GOLD", short_);
                // Accepting the alert pays the missing gold in diamonds and starts the upgrade.
                Assert.Contains("data WorkshopUpgradePopup.IsUpgrading = True", play.Type("click AlertPopup.OnButtonClicked", "wait 1", "screen"));
                // 125 s is enough for the level 2 upgrade to finish.
                string done = play.Type("wait 125", "screen");
                Assert.Contains("data WorkshopUpgradePopup.LevelState = Level 2", done);
                // Headquarters level 2 raises the unit cap to 20.
                Assert.Contains("data Main.MainPage.MaxPopu = 20", done);
                JsonNode saved = Saved(play);
                Assert.Equal(2, (int)saved["headquarter"]["level"]);
                // 50 diamonds at the start and 46 saved, so the upgrade cost 4 diamonds.
                Assert.Equal(46, (int)saved["gold"]);
            }
        }

        [Fact]
        public void TreasureInfoAndCollectingTheHeadquartersGold()
        {
            using (var play = Play.Menu("menu-collect"))
            {
                // The handler is called directly by "Class.Method" instead of through a UI path.
                string info = play.Type("click Main.ShowGoldInfo", "screen");
                Assert.Contains("data TreasureDialog.Capacity = 4000", info);
                Assert.Contains("data TreasureDialog.Production = 600", info);
                // After 120 s of production, Operate4 on the headquarters collects; going back and
                // waiting 2 s gives the save time to happen.
                string collected = play.Type("wait 120", "click UI/Main/MainPanel/PlayButton", "wait 1",
                    "click UI/Main/MapPanel/Map/MapIcons/h", "click UI/Main/MapPanel/Map/MapIcons/h/Operate4",
                    "click UI/Main/MapPanel/Back", "wait 2", "screen");
                // The collected amount is not fixed, so the test only checks that gold rose above
                // 1000.
                Assert.DoesNotContain("data Main.Player.Silver = 1000", collected);
                Assert.True((int)Saved(play)["silver"] > 1000);
            }
        }

        [Fact]
        public void AChestOnTheMapGivesItsGold()
        {
            using (var play = Play.Menu("menu-chest"))
            {
                // The server is stopped first so it can't overwrite the file while it is edited,
                // then restarted to load it.
                play.StopServer();
                string file = Directory.GetFiles(Path.Combine(play.Folder, "server"))[0];
                JsonNode saved = JsonNode.Parse(File.ReadAllText(file));
                // Adds a chest with id 1 holding 100 silver, which the UI shows as gold.
                saved["chest"]["chests"].AsArray().Add(new JsonObject { ["id"] = "1", ["silver"] = 100, ["iron"] = 0, ["gold"] = 0 });
                File.WriteAllText(file, saved.ToJsonString());
                play.StartServer();
                // Run starts a new Launcher session on the same client data, so the client
                // connects to the restarted server.
                string opened = play.Run("wait 3", "click UI/Main/MainPanel/PlayButton", "wait 1",
                    "click UI/Main/MapPanel/Map/Chests/Chest1", "wait 1", "screen");
                Assert.Contains("label UI/TxtMsgPage/Msg0: +100 gold", opened);
                Assert.Contains("data Main.Player.Silver = 1100", opened);
                // Opening the chest removes it from the saved list.
                Assert.Empty(Saved(play)["chest"]["chests"].AsArray());
            }
        }
    }
}
