// Stand-in for the game server's copy of the client's tables (002_Facebook/Config), read the way the client
// reads them (BasicAttr.cs, MissionReward.cs, IAPProductManager.cs): costs, rewards, achievements, levels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
    public class Tables
    {
        // Cost of leaving a level: silver ("gold"), iron, seconds, and the experience it gives.
        public class Cost
        {
            public int Gold, Iron, Time, Exp;
        }

        public class Achievement
        {
            public string Id, Type;
            public int Reward, RewardXP, Condition, Condition2;
        }

        public class Band
        {
            public int Id, Min, Max, Silver, Iron;
        }

        public readonly Dictionary<string, Dictionary<int, Cost>> Workshops = new Dictionary<string, Dictionary<int, Cost>>();
        public readonly Dictionary<string, Cost> UnitUpgrade = new Dictionary<string, Cost>();
        public readonly Dictionary<string, int> UnitTraining = new Dictionary<string, int>();
        public readonly List<List<int[]>> MissionRewards = new List<List<int[]>>();
        public readonly Dictionary<string, int[]> UnitRewardGold = new Dictionary<string, int[]>();
        public readonly Dictionary<string, int[]> UnitRewardIron = new Dictionary<string, int[]>();
        public readonly List<Achievement> Achievements = new List<Achievement>();
        public readonly List<Band> Bands = new List<Band>();
        public readonly Dictionary<int, int> CmdLevelExp = new Dictionary<int, int>();
        public readonly Dictionary<string, string> Category = new Dictionary<string, string>();
        public readonly List<string> ShortCodes = new List<string>();
        public readonly Dictionary<string, int> PushUnitPrice = new Dictionary<string, int>();
        public readonly List<string> PushPacks = new List<string>();
        // [Enemy, IronMine, Boss, Home] level -> secondPerGold, secondPerIron, capacityOfGold, capacityOfIron.
        public readonly List<Dictionary<int, int[]>> Production = new List<Dictionary<int, int[]>>();

        readonly string folder;

        public Tables(string contentDir)
        {
            folder = Path.Combine(contentDir, "002_Facebook", "Config");
            Workshops["headquarter"] = Stages("HeadquarterData");
            Workshops["armorWorkshop"] = Stages("ArmorWorkshopData");
            Workshops["airforceWorkshop"] = Stages("AirforceWorkshopData");
            foreach (XmlNode unit in Root("UnitUpgradeCost").ChildNodes)
                foreach (XmlNode level in unit.ChildNodes)
                    UnitUpgrade[Attr(unit, "code") + "@" + Attr(level, "level")] = new Cost
                    {
                        Gold = Int(level, "gold"), Iron = Int(level, "iron"), Time = Int(level, "time") * 60, Exp = Int(level, "expAdd")
                    };
            foreach (XmlNode unit in Root("UnitTrainingCost").ChildNodes)
                foreach (XmlNode level in unit.ChildNodes)
                    UnitTraining[Attr(unit, "code") + "@" + Attr(level, "level")] = Int(level, "gold");
            foreach (XmlNode section in Root("MissionRewardData").ChildNodes)
            {
                List<int[]> levels = new List<int[]>();
                foreach (XmlNode level in section.ChildNodes)
                    levels.Add(new[] { Int(level, "exp"), Int(level, "gold"), Int(level, "iron") });
                MissionRewards.Add(levels);
            }
            UnitRewards("UnitReward_GoldData", UnitRewardGold);
            UnitRewards("UnitReward_IronData", UnitRewardIron);
            foreach (XmlNode group in Root("AchievementData").ChildNodes)
                foreach (XmlNode ach in group.ChildNodes)
                    Achievements.Add(new Achievement
                    {
                        Id = Attr(ach, "id"), Type = Attr(group, "type"), Reward = Int(ach, "reward"), RewardXP = Int(ach, "rewardXP"),
                        Condition = Int(ach, "condition"), Condition2 = ach.Attributes["condition2"] == null ? 0 : Int(ach, "condition2")
                    });
            foreach (XmlNode r in Root("VSRatingData").ChildNodes)
                Bands.Add(new Band { Id = Int(r, "id"), Min = Int(r, "min"), Max = Int(r, "max"), Silver = Int(r, "silver"), Iron = Int(r, "iron") });
            foreach (KeyValuePair<string, JsonNode> kv in Json("CmdLevelData"))
                CmdLevelExp[int.Parse(kv.Key)] = int.Parse((string)kv.Value);
            foreach (string line in Text("UnitInitAttr").Split('\n'))
            {
                string[] cells = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (cells.Length >= 15) Category[cells[0]] = cells[14];
            }
            foreach (KeyValuePair<string, JsonNode> kv in Json("UnitSortIndex"))
                ShortCodes.Add(kv.Key);
            foreach (XmlNode unit in Root("UnitPossessCondition").ChildNodes)
                if (unit.Attributes["push"] != null) PushUnitPrice[Attr(unit, "code")] = Int(unit, "push");
            foreach (JsonNode product in (JsonArray)Json("IAPProductData")["push"])
                PushPacks.Add((string)product["productId"]);
            foreach (XmlNode section in Root("LevelAndResourceData").ChildNodes)
            {
                Dictionary<int, int[]> levels = new Dictionary<int, int[]>();
                foreach (XmlNode level in section.ChildNodes)
                    levels[Int(level, "level")] = new[]
                    {
                        Int(level, "secondPerGold"), Int(level, "secondPerIron"), Int(level, "capacityOfGold"), Int(level, "capacityOfIron")
                    };
                Production.Add(levels);
            }
        }

        // A missing row costs what no one holds, as BasicAttr's lookups answer.
        public Cost UnitUpgradeCost(string shortCode, int level)
        {
            Cost c;
            return UnitUpgrade.TryGetValue(shortCode + "@" + level, out c) ? c : new Cost { Gold = 99999999, Iron = 99999999 };
        }

        public int UnitTrainingCost(string shortCode, int level)
        {
            int gold;
            return UnitTraining.TryGetValue(shortCode + "@" + level, out gold) ? gold : 99999999;
        }

        public Cost WorkshopCost(string workshop, int level)
        {
            Cost c;
            return Workshops[workshop].TryGetValue(level, out c) ? c : new Cost();
        }

        // DataUtil.GetCmdLevel: the highest level whose total experience is reached, from 1 to 90.
        public int CmdLevel(int exp)
        {
            int level = 1;
            int total;
            for (int i = 1; i <= 90 && CmdLevelExp.TryGetValue(i, out total) && exp >= total; i++) level = i;
            return level;
        }

        // Util.GetVSRating: the band holding the credit, else the first.
        public Band VSRating(int rankCredit)
        {
            Band result = Bands[0];
            foreach (Band b in Bands)
                if (rankCredit >= b.Min && rankCredit <= b.Max) result = b;
            return result;
        }

        public static int UnitReward(Dictionary<string, int[]> table, string shortCode, int level)
        {
            int[] rewards;
            return table.TryGetValue(shortCode, out rewards) && level >= 1 && level <= rewards.Length ? rewards[level - 1] : 0;
        }

        Dictionary<int, Cost> Stages(string name)
        {
            Dictionary<int, Cost> stages = new Dictionary<int, Cost>();
            foreach (XmlNode level in Root(name).ChildNodes)
                stages[Int(level, "level")] = new Cost
                {
                    Gold = Int(level, "goldNeed"), Iron = Int(level, "ironNeed"),
                    Time = (int)(float.Parse(Attr(level, "timeNeed"), CultureInfo.InvariantCulture) * 60), Exp = Int(level, "cmdExp")
                };
            return stages;
        }

        void UnitRewards(string name, Dictionary<string, int[]> table)
        {
            foreach (XmlNode unit in Root(name).ChildNodes)
            {
                int[] rewards = new int[unit.ChildNodes.Count];
                for (int j = 0; j < rewards.Length; j++) rewards[j] = int.Parse(unit.ChildNodes[j].InnerText);
                table[Attr(unit, "unitCode")] = rewards;
            }
        }

        string Text(string name)
        {
            foreach (string ext in new[] { ".xml", ".json", ".txt" })
            {
                string path = Path.Combine(folder, name + ext);
                if (File.Exists(path)) return File.ReadAllText(path);
            }
            throw new FileNotFoundException("No table " + name + " in " + folder);
        }

        XmlNode Root(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Text(name));
            return doc.ChildNodes[0];
        }

        JsonObject Json(string name)
        {
            return (JsonObject)JsonNode.Parse(Text(name));
        }

        static string Attr(XmlNode node, string name)
        {
            return node.Attributes[name].Value;
        }

        static int Int(XmlNode node, string name)
        {
            return int.Parse(node.Attributes[name].Value, CultureInfo.InvariantCulture);
        }
    }
}
