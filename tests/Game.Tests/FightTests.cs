/*
 * Battle tests run against a full Play that starts in the menu. ToBattle takes each test into a
 * running story battle and asserts the preview and the deployment on the way, so a later failure
 * there is caught before the test's own steps. Kill and the dev keys (K, H, LeftShift W) then end
 * or change the battle. Results are read from the Launcher's "screen" text and from the saved
 * player file in the server folder (Profile).
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// A story battle started from the map's scout button, fought through the units' own classes.
    public class FightTests
    {
        /// A new player trains a rifleman, scouts the first city on the map, sees the enemy in the
        /// preview, attacks and deploys the riflemen from the build bar; they walk up to the hold line.
        static void ToBattle(Play play)
        {
            // One rifleman is trained before the map opens, so the build bar has a squad to
            // deploy; the 8 s wait covers the scene load after Scout.
            play.Type("click UI/Main/MainPanel/TrainSoldier", "wait 1",
                "click UI/TrainingPopup/Scroll/Soldiers/0000GE1", "wait 1", "click UI/FirstMask/Button", "wait 2",
                "click UI/Main/MainPanel/PlayButton", "wait 1", "click UI/Main/MapPanel/Map/MapIcons/g1/Scout", "wait 8");
            string preview = play.Type("screen");
            Assert.Contains("scene: SingleMission", preview);
            Assert.Contains("data InGameUI.EnemyName = Enemy Town", preview);
            // At least one side B unit must be idle in the preview, with any hp values.
            Assert.Matches(" B hp [0-9]+/[0-9]+ Idle x ", preview);
            // Attack starts the battle and the squad is deployed from the build bar; the 20 s wait
            // lets it walk out.
            string battle = play.Type("click FightUI/InGameUI/PreviewPanel/Attack", "wait 3",
                "click FightUI/InGameUI/BattlePanel/BuildBar/Grid/01_GE1", "wait 20", "screen");
            Assert.Contains("label FightUI/InGameUI/BattlePanel/BuildBar/Grid/01_GE1/Sum", battle);
            Assert.Contains("data InGameUI.Time = 05:00", battle);
            // Side A's rifleman must be at full health, 110 of 110, before any test changes the
            // battle.
            Assert.Contains("GE1 A hp 110/110", battle);
        }

        /// Taps each unit where the screen shows it and destroys it with the dev key K.
        static void Kill(Play play, System.Collections.Generic.IEnumerable<BasicUnit> units)
        {
            // The units are copied with ToList first, so units leaving UnitListA while they are
            // destroyed don't break the loop.
            foreach (BasicUnit unit in units.ToList())
            {
                // The world position becomes screen pixels; the {0:0} format rounds them to whole
                // pixels for the tap command.
                Vector3 at = Camera.main.WorldToScreenPoint(unit.transform.position);
                // The tap marks the unit under it and K destroys it; the half-second wait lets the
                // removal happen before the next tap.
                play.Type(string.Format("tap {0:0} {1:0}", at.x, at.y), "key K", "wait 0.5");
            }
        }

        static string Profile(Play play)
        {
            // Reads the first file in the server's data folder, where the server keeps one JSON
            // file per player.
            return File.ReadAllText(Directory.GetFiles(Path.Combine(play.Folder, "server"))[0]);
        }

        [Fact]
        public void DraggedRiflemenCrossTheEnemyLinesAndTheRewardIsSaved()
        {
            using (var play = Play.Menu("fight-win"))
            {
                ToBattle(play);
                // Each round the view is panned on once the squads are past its middle, and each
                // squad is dragged a short way forward from where the screen shows it.
                for (int round = 0; round < 10 && !GlobalStateKeeper.Instance.IsInState(GameState.State_EndGame); round++)
                {
                    // Living units with Index 0 are taken as squad leaders, one per squad.
                    var leaders = UnitManager2D.Instance.UnitListA.Where(u => u.Index == 0 && u.Health > 0).ToList();
                    // Once the first leader is past x 480 on screen, the view is dragged from 700
                    // to 300 to pan it on.
                    if (leaders.Count > 0 && Camera.main.WorldToScreenPoint(leaders[0].transform.position).x > 480)
                    {
                        play.Type("drag 700 600 300 600", "wait 2");
                    }
                    foreach (BasicUnit leader in leaders)
                    {
                        Vector3 at = Camera.main.WorldToScreenPoint(leader.transform.position);
                        // Each leader is dragged from where it stands to 350 px further right on
                        // the same row, capped at 950: a leader at x 400 goes to 750, one at 700
                        // stops at 950.
                        play.Type(string.Format("drag {0:0} {1:0} {2:0} {1:0}", at.x, at.y, Mathf.Min(at.x + 350, 950)));
                    }
                    // The loop stops after 10 rounds or as soon as the game reaches State_EndGame.
                    play.Type("wait 11");
                }
                // The reward shows a while after the end, which falls anywhere in the last wait.
                string end = "";
                // Polls for up to 10 s of simulated time until the reward title shows.
                for (int i = 0; i < 10 && !end.Contains("data GameReward.Title"); i++) end = play.Type("wait 1", "screen");
                Assert.Contains("data GameReward.Title = VICTORY!", end);
                string reward = play.Type("wait 8", "screen");
                Assert.Contains("data GameReward.Xp = +40", reward);
                // The gold reward varies, so it is parsed from the screen and only required to be
                // at least 200.
                int gold = int.Parse(Regex.Match(reward, @"data GameReward.Gold = \+([0-9]+)").Groups[1].Value);
                Assert.True(gold >= 200);
                string map = play.Type("click FightUI/GameEnd/GameReward/Map", "wait 5", "screen");
                Assert.Contains("scene: Level2", map);
                // 1000 at the start, 50 for the rifleman trained, the mission's reward.
                Assert.Contains("data Main.Player.Silver = " + (950 + gold), map);
                string profile = Profile(play);
                // The saved profile writes its keys as "key": value with one space, so the checks
                // match that form.
                Assert.Contains("\"silver\": " + (950 + gold), profile);
                Assert.Contains("\"exp\": 40", profile);
                Assert.Contains("\"winOffline\": 1", profile);
                // "cap" holding "1" is what the win saves; the retreat test requires it to be
                // absent.
                Assert.Contains("\"cap\": \"1\"", profile);
            }
        }

        [Fact]
        public void RetreatLosesTheBattleAndLeavesTheCityToTheEnemy()
        {
            using (var play = Play.Menu("fight-lose"))
            {
                ToBattle(play);
                // A retreat takes two clicks, the button and then its confirmation.
                string end = play.Type("click FightUI/InGameUI/BattlePanel/Retreat", "wait 1",
                    "click FightUI/InGameUI/ConfirmRetreat/Confirm", "wait 4", "screen");
                Assert.Contains("data GameReward.Title = DEFEAT!", end);
                string map = play.Type("wait 8", "click FightUI/GameEnd/GameReward/Map", "wait 5", "screen");
                Assert.Contains("scene: Level2", map);
                string profile = Profile(play);
                // The lost battle still counts in totalGameTimes while winOffline stays 0.
                Assert.Contains("\"totalGameTimes\": 1", profile);
                Assert.Contains("\"winOffline\": 0", profile);
                Assert.DoesNotContain("\"cap\": \"1\"", profile);
            }
        }

        [Fact]
        public void ASquadLostInAWinIsListedOnTheRewardPage()
        {
            using (var play = Play.Menu("fight-casualties"))
            {
                ToBattle(play);
                BasicUnit first = UnitManager2D.Instance.UnitListA[0];
                // Every unit in the first unit's group is destroyed, which loses one whole squad.
                Kill(play, UnitManager2D.Instance.UnitListA.Where(u => u.GroupID == first.GroupID));
                // LeftShift W is the dev key that wins the battle at once.
                string end = play.Type("key LeftShift W", "wait 5", "screen");
                Assert.Contains("data GameReward.Title = VICTORY!", end);
                // The reward page lists exactly one GE1 squad as lost.
                Assert.Contains("label FightUI/GameEnd/GameReward/LostGrid/GE1/Count: 1", end);
                Assert.Contains("sprite FightUI/GameEnd/GameReward/LostGrid/GE1/Army: GE1", end);
            }
        }

        [Fact]
        public void SquadsLostInADefeatLeaveTheArmy()
        {
            using (var play = Play.Menu("fight-losses"))
            {
                ToBattle(play);
                // Destroying all of side A's units makes the battle a defeat without any further
                // input.
                Kill(play, UnitManager2D.Instance.UnitListA);
                string end = play.Type("wait 8", "screen");
                Assert.Contains("data GameReward.Title = DEFEAT!", end);
                string map = play.Type("click FightUI/GameEnd/GameReward/Map", "wait 5", "screen");
                Assert.Contains("scene: Level2", map);
                // After the defeat the lost squads are gone from the army, so the menu counts 0
                // units.
                Assert.Contains("data Main.MainPage.UnitCount = 0", map);
            }
        }

        [Fact]
        public void DevKeysDoubleTheHealthAtTheMouseAndShiftWWins()
        {
            using (var play = Play.Menu("fight-keys"))
            {
                ToBattle(play);
                Vector3 at = Camera.main.WorldToScreenPoint(UnitManager2D.Instance.UnitListA[0].transform.position);
                // H doubles the health of the unit at the tapped point only (220 over a maximum of
                // 110); Single makes sure no other rifleman changed.
                string doubled = play.Type(string.Format("tap {0:0} {1:0}", at.x, at.y), "key H", "screen");
                Assert.Single(Regex.Matches(doubled, "GE1 A hp 220/110"));
                string end = play.Type("key LeftShift W", "wait 5", "screen");
                Assert.Contains("data GameReward.Title = VICTORY!", end);
            }
        }

        [Fact]
        public void TestControlAnimPlaysTheClipOfEachKeyOnARifleman()
        {
            using (var play = Play.Menu("fight-anim"))
            {
                ToBattle(play);
                BasicUnit rifleman = UnitManager2D.Instance.UnitListA[0];
                // TestControlAnim is added to an object named Anim and given the rifleman's name
                // as boneAnim; Alpha2 then starts "fire".
                play.Type("add TestControlAnim Anim boneAnim=" + rifleman.name, "key Alpha2");
                var bones = rifleman.GetComponentInChildren<SmoothMoves.BoneAnimation>();
                Assert.True(bones.IsPlaying("fire"));
                play.Type("key Alpha1");
                Assert.True(bones.IsPlaying("stand2"));
                // stand2 gives way to stand1 within 1.1 s.
                play.Type("wait 1.1");
                Assert.True(bones.IsPlaying("stand1"));
                play.Type("key Alpha3");
                // Alpha3 stops all animation on the rifleman.
                Assert.False(bones.isPlaying);
            }
        }
    }
}
