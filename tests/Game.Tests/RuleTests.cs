/*
 * Checks the game's resource, level and price rules by calling its singletons directly in an
 * offline play. Every test calls Boot first and then loads only the state it depends on, using
 * JSON text built by Building. It sets the purse with SetPurse, calls a manager and asserts on the
 * purse, levels, states or prices. The managers and Player are shared singletons, so each result
 * depends only on the state the test itself loads after Boot.
 */
using LanExt.MiniJSON;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// The rules the jobs rest on, through the game's own classes with the shipped Config tables
    /// (registered as resources by the Launcher's Scenes.Register; no server: RPCs are refused).
    public class RuleTests
    {
        /// <summary>
        /// Starts the offline play and pins the server clock to 100000, so times written into
        /// Building records are placed against a known clock; a record with time 100000 started its
        /// upgrade just now.
        /// </summary>
        static void Boot()
        {
            Play.Offline("rules");
            ServersTime.Inst.SetServerTime(100000);
        }

        /// <summary>
        /// Player.Gold holds the diamonds: the unit upgrade test pays the table's gold cost from
        /// Silver and takes only the shortfall from Gold.
        /// </summary>
        static void SetPurse(int diamonds, int silver, int iron)
        {
            Player.Instance.Gold = diamonds;
            Player.Instance.Silver = silver;
            Player.Instance.Iron = iron;
        }

        /// <summary>
        /// JSON text of one saved building or unit level. State 0 is idle and 1 is upgrading, and
        /// time is the server time the upgrade began, as the rest-time tests below show.
        /// </summary>
        static string Building(int state, int level, double time)
        {
            return "{\"state\":" + state + ",\"level\":" + level + ",\"time\":" + time + "}";
        }

        // ---- costs and levels from the tables ----

        [Fact]
        public void UnitUpgradeCostIsReadByShortCodeAndLevelUpToTheTopLevel()
        {
            Boot();
            // A cost row is looked up by code and level; the array compares its gold, iron, time
            // and exp in one assertion.
            UnitUpgradeCost cost = BasicAttrManager.instance.GetUnitUpgradeCost("GE2", 3);
            Assert.Equal(new[] { 450, 60, 180, 30 }, new[] { cost.gold, cost.iron, cost.time, cost.expAdd });
            Assert.Equal(1100, BasicAttrManager.instance.GetUnitUpgradeCost("E1", 11).gold);
            // The top level still returns a row, and its gold is the value this test pins.
            Assert.Equal(99999999, BasicAttrManager.instance.GetUnitUpgradeCost("E1", UnitLevelInfo.MAX_LEVEL).gold);
        }

        [Fact]
        public void NextUnitLevelIsLockedBehindTheWorkshopLevelOfTheLimitTable()
        {
            Boot();
            // The limit names a workshop and its level: GE2 at level 2 needs headquarters level 2,
            // and T1 at level 3 needs the armor workshop at level 2.
            UnitLevelLimitCond e2 = BasicAttrManager.instance.GetUnitLevelLimitCond("GE2", 2);
            Assert.Equal(WorkshopType.Headquarter, e2.workshopType);
            Assert.Equal(2, e2.workshopLevel);
            UnitLevelLimitCond t1 = BasicAttrManager.instance.GetUnitLevelLimitCond("T1", 3);
            Assert.Equal(WorkshopType.Armor, t1.workshopType);
            Assert.Equal(2, t1.workshopLevel);
        }

        [Fact]
        public void UnitUpgradeIsRefusedWhileUpgradingAndAtTheTopLevel()
        {
            Boot();
            // RE1 sits idle at level 12, which the test name treats as the top level. RE2 is
            // mid-upgrade, started at the booted server time. Both upgrade calls and the instant
            // upgrade must leave the purse and the levels untouched.
            UnitLevelManager.Inst.Load("{\"RE1\":" + Building(0, 12, 0) + ",\"RE2\":" + Building(1, 3, 100000) + "}");
            SetPurse(1000, 100000, 100000);
            UnitLevelManager.Inst.Upgrade("RE1");
            UnitLevelManager.Inst.Upgrade("RE2");
            UnitLevelManager.Inst.InstantUpgrade("RE1");
            Assert.Equal(new[] { 1000, 100000, 100000 }, new[] { Player.Instance.Gold, Player.Instance.Silver, Player.Instance.Iron });
            Assert.Equal(12, UnitLevelManager.Inst.GetUnitLevel("RE1"));
            Assert.Equal(3, UnitLevelManager.Inst.GetUnitLevel("RE2"));
        }

        [Fact]
        public void UnitUpgradeSpendsSilverAndIronBuysTheShortfallAndCompletesOnTime()
        {
            Boot();
            // Null loads no saved levels, so RE2 starts from the level-1 row priced in the comment
            // below.
            UnitLevelManager.Inst.Load(null);
            SetPurse(50, 100, 100);
            // E2 level 1: 150 gold, 20 iron, 1 minute, 10 exp; 50 gold short = 1 diamond.
            UnitLevelManager.Inst.Upgrade("RE2");
            // Trace: the 150 gold cost takes all 100 silver, the missing 50 costs 1 diamond (Gold
            // 50 to 49), and iron drops 100 - 20 = 80.
            Assert.Equal(new[] { 49, 0, 80 }, new[] { Player.Instance.Gold, Player.Instance.Silver, Player.Instance.Iron });
            Assert.Equal(UnitLevelInfo.State.Upgrade, UnitLevelManager.Inst.GetUnitLevelInfo("RE2").CurState);
            int exp = Player.Instance.Exp;
            // Runs the engine for 62 seconds, past the one-minute upgrade, so the upgrade
            // completes and grants the 10 exp without any further call.
            EngineHost.Run(62f);
            Assert.Equal(UnitLevelInfo.State.None, UnitLevelManager.Inst.GetUnitLevelInfo("RE2").CurState);
            Assert.Equal(2, UnitLevelManager.Inst.GetUnitLevel("RE2"));
            Assert.Equal(exp + 10, Player.Instance.Exp);
        }

        [Fact]
        public void WorkshopUpgradeNeedsResourcesAndTheHeadquarterLevel()
        {
            Boot();
            // Armor level 2 -> 3 costs 3600 gold and 1800 iron and needs headquarters level 2.
            ArmorWorkshop.Inst.Load(Building(0, 2, 0));
            SetPurse(0, 3600, 1800);
            Assert.False(ArmorWorkshop.Inst.CouldUpgrade());
            Headquarter.Inst.Load(Building(0, 2, 0));
            Assert.True(ArmorWorkshop.Inst.CouldUpgrade());
            Player.Instance.Iron = 1799;
            Assert.False(ArmorWorkshop.Inst.CouldUpgrade());
        }

        [Fact]
        public void TrainingStopsAtTheBuildingsPopulation()
        {
            Boot();
            UnitLevelManager.Inst.Load(null);
            // Headquarters level 1 holds 15 soldiers; E1 takes 1 and costs 50 at level 1.
            TrainingCamp.Inst.Load("{\"RE1\":{\"swt\":\"1\",\"stt\":\"-1\",\"wc\":\"0\",\"rc\":\"14\"}}");
            SetPurse(0, 1000, 0);
            TrainingCamp.Inst.Training("RE1");
            TrainingCamp.Inst.Training("RE1");
            Assert.Equal(950, Player.Instance.Silver);
            Assert.Equal(15, TrainingCamp.Inst.GetExistPopu(ArmyCategory.SOLDIERS));
            Assert.Equal(15, TrainingCamp.Inst.GetMaxPopu(ArmyCategory.SOLDIERS));
        }

        // ---- the profile import ----

        [Fact]
        public void ServerProfileFillsThePlayerBuildingsUnitsArmyCitiesAndCamp()
        {
            Boot();
            // Resets the army manager before the profile arrives, so F3 being open below comes
            // from this profile's army text.
            ArmyManager.Inst.RefreshBeforeNewUserProfileDownload();
            // The profile as UpdateProfile receives it: the parts kept by other classes are JSON text.
            string profile = "{\"userId\":\"u7\",\"userAlias\":\"Ann\",\"country\":" + (int)Country.DE
                + ",\"gold\":12,\"silver\":3400,\"iron\":560,\"exp\":350,\"serverTime\":200000"
                + ",\"headquarter\":" + Json.Serialize(Building(0, 3, 199000))
                + ",\"armorWorkshop\":" + Json.Serialize(Building(1, 2, 199990))
                + ",\"airforceWorkshop\":null"
                + ",\"unitLevel\":" + Json.Serialize("{\"GE2\":" + Building(0, 4, 0) + "}")
                + ",\"army\":" + Json.Serialize("{\"GF3\":\"0,2\"}")
                + ",\"trainingCamp\":" + Json.Serialize("{\"GT1\":{\"swt\":\"1\",\"stt\":\"-1\",\"wc\":\"0\",\"rc\":\"2\"}}")
                + ",\"cities\":" + Json.Serialize("[{\"id\":\"g1\",\"lv\":\"2\",\"active\":\"1\",\"cap\":\"0\",\"capT\":\"0\",\"capSum\":\"0\",\"isOpen\":\"1\",\"gainT\":\"0\"}]")
                + "}";
            // The profile's serverTime of 200000 replaces Boot's clock, and the rest time asserted
            // below is measured from it.
            new RPCClient().UpdateProfile(Json.Deserialize(profile));

            Player p = Player.Instance;
            Assert.Equal(new object[] { "u7", "Ann", Country.DE, 12, 3400, 560, 3 },
                new object[] { p.UserId, p.UserAlias, p.Country, p.Gold, p.Silver, p.Iron, p.Level });
            // The imported country also reaches the global state keeper.
            Assert.Equal(Country.DE, GlobalStateKeeper.Instance.PlayerCountry);
            Assert.Equal(3, Headquarter.Inst.Level);
            Assert.Equal(2, ArmorWorkshop.Inst.Level);
            Assert.Equal(Workshop.State.Upgrade, ArmorWorkshop.Inst.CurState);
            // Armor began upgrading at 199990, 10 s before the profile's server time, so 170 s
            // remain of a 180 s upgrade at level 2.
            Assert.Equal(170, (int)ArmorWorkshop.Inst.UpgradeRestTime);
            // A null workshop entry leaves that workshop at level 0.
            Assert.Equal(0, AirforceWorkshop.Inst.Level);
            Assert.Equal(4, UnitLevelManager.Inst.GetUnitLevel("GE2"));
            // Only F3 is listed in the army text, so F1 stays closed.
            Assert.True(ArmyManager.Inst.IsOpen("F3"));
            Assert.False(ArmyManager.Inst.IsOpen("F1"));
            Assert.Equal(2, TrainingCamp.Inst.GetTrainingInfo("GT1").ReadyCount);
            Assert.Equal(2, CityManager.inst.GetMissionLevel("g1"));
        }

        // ---- the diamond prices ----

        [Fact]
        public void UnitUpgradeIsPricedInDiamondsFromItsCostAndRestTime()
        {
            Boot();
            // E1 level 5: 500 gold, 0 iron, 5 minutes; upgrading for 100 s leaves 200 s.
            UnitLevelManager.Inst.Load("{\"RE1\":" + Building(1, 5, ServersTime.Inst.ServerTime - 100) + ",\"RE2\":" + Building(0, 1, 0) + "}");
            UnitLevelInfo e1 = UnitLevelManager.Inst.GetUnitLevelInfo("RE1");
            // The instant price adds one part per cost: 5 for the 500 gold, 0 for no iron and 5
            // for the 5 minutes.
            Assert.Equal(5 + 0 + 5, e1.GetInstantUpgradeNeedDiamond());
            // Finishing the remaining 200 s costs 4 diamonds; an idle unit has nothing to finish
            // and costs 0.
            Assert.Equal(4, e1.GetFinishWaitNeedDiamond());
            Assert.Equal(0, UnitLevelManager.Inst.GetUnitLevelInfo("RE2").GetFinishWaitNeedDiamond());
        }
    }
}
