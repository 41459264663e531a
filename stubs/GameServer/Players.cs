// Stand-in for the game server's players and the effect of each RPC the client sends: one JSON file a
// player (named by its userId) in the data folder, answered with what RPCClient expects. Costs the client
// does not send come from the same tables (Tables). It never credits a purchase by itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Players
    {
        // The parts kept by the client's managers, sent as JSON text.
        static readonly string[] Parts =
        {
            "headquarter", "armorWorkshop", "airforceWorkshop", "army", "unitLevel", "trainingCamp", "cities", "achievement", "chest"
        };
        static readonly string[] Numbers =
        {
            "figuresId", "country", "gold", "silver", "iron", "exp", "rankCredit", "adShow", "winOffline", "killOffline",
            "deathOffline", "killOnline", "deathOnline", "killSoldierOnline", "killTankOnline", "killStrongholdOnline",
            "maxOwnerIronBase", "totalGameTimes", "gamePlayTime"
        };
        static readonly Dictionary<string, string> Buildings = new Dictionary<string, string>
        {
            { "Headquarter", "headquarter" }, { "Armor", "armorWorkshop" }, { "Airforce", "airforceWorkshop" }
        };
        const int BuildingMaxLevel = 11;
        const int UnitMaxLevel = 12;
        const int ChestMax = 3;
        const int Day = 24 * 60 * 60;

        // Plain JSON text (no \u0022 escapes), for the answers and the files.
        public static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions Indented = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

        readonly string folder;
        readonly Tables tables;
        readonly Dictionary<string, JsonObject> all = new Dictionary<string, JsonObject>();
        // The world map's cities in the order they open: enemy, iron mine and boss of each level.
        readonly List<string> cityOrder = new List<string>();

        public Players(string folder, Tables tables)
        {
            this.folder = folder;
            this.tables = tables;
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(folder, "*.json"))
            {
                JsonObject p = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
                all[Str(p["userId"])] = p;
            }
            for (int level = 1; level <= 7; level++)
                cityOrder.AddRange(new[] { "g" + level, "i" + level, "b" + level });
        }

        class RpcError : Exception
        {
            public readonly string Code;

            public RpcError(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        // params = [...args, CountryID, UserId, DeviceId, platform, "<build>-<langVer>-<cfgVer>"].
        public Reply Call(string method, JsonArray param)
        {
            int n = param.Count - 5;
            if (n < 0) return Reply.Error("-32600", "Invalid Request");
            JsonNode[] args = param.Take(n).ToArray();
            string country = Str(param[n]), userId = Str(param[n + 1]), deviceId = Str(param[n + 2]);
            lock (all)
            {
                try
                {
                    JsonObject found;
                    if (method == "newUserProfile")
                    {
                        found = NewPlayer(string.IsNullOrEmpty(userId) ? deviceId : userId, int.Parse(country));
                        method = "getUserData";
                    }
                    else if (method == "Login")
                    {
                        found = all.Values.FirstOrDefault(q => Str(q["userAlias"]) == Str(args[0])
                            && !string.IsNullOrEmpty(Str(q["password"])) && Str(q["password"]) == Hash(Str(args[1])));
                        if (found == null) throw new RpcError("-32024", "LoginFailed");
                        method = "getUserData";
                    }
                    else
                    {
                        found = Find(userId, deviceId);
                    }
                    if (found == null) throw new RpcError("-32010", "NewUser");
                    string oldId = Str(found["userId"]);
                    JsonObject p = (JsonObject)found.DeepClone();
                    Reply reply = Effect(method, args, p, deviceId);
                    Commit(oldId, p);
                    return reply;
                }
                catch (RpcError e)
                {
                    return Reply.Error(e.Code, e.Message);
                }
            }
        }

        Reply Effect(string method, JsonNode[] args, JsonObject p, string deviceId)
        {
            switch (method)
            {
                case "getUserData":
                    Claim(p, deviceId);
                    break;
                case "Register":
                    if (all.Values.Any(q => Str(q["userAlias"]) == Str(args[0]) && Str(q["userId"]) != Str(p["userId"])))
                        throw new RpcError("-32024", "AliasTaken");
                    p["userAlias"] = Str(args[0]);
                    p["password"] = Hash(Str(args[1]));
                    break;
                case "ChangeUserAlias":
                    p["userAlias"] = Str(args[0]);
                    break;
                case "BindingFacebook":
                    p["facebookId"] = Str(args[0]);
                    break;
                case "bindingSocialAccount":
                    return BindSocialAccount(p, Str(args[0]));
                case "UpdateWorkshop":
                {
                    JsonObject req = Parse(args[0]);
                    string key;
                    if (!Buildings.TryGetValue(Str(req["workshop"]), out key)) throw new RpcError("-32013", "No workshop");
                    JsonObject b = (JsonObject)p[key];
                    Upgrade(p, b, Str(req["operate"]), tables.WorkshopCost(key, Int(b["level"])), BuildingMaxLevel, req["restTime"]);
                    break;
                }
                case "UpdateUnitLevel":
                {
                    JsonObject req = Parse(args[0]);
                    string code = Str(req["unitCode"]);
                    JsonObject levels = (JsonObject)p["unitLevel"];
                    if (levels[code] == null) levels[code] = new JsonObject { ["state"] = 0, ["level"] = 1, ["time"] = Now };
                    JsonObject u = (JsonObject)levels[code];
                    Upgrade(p, u, Str(req["operate"]), tables.UnitUpgradeCost(Short(code), Int(u["level"])), UnitMaxLevel, req["restTime"]);
                    break;
                }
                case "UpdateTrainingCamp":
                    Train(p, Parse(Str(Parse(args[0])["data"])));
                    break;
                case "PurchasePushUnit":
                {
                    int price;
                    if (!tables.PushUnitPrice.TryGetValue(Str(args[0]), out price)) throw new RpcError("-32013", "No push unit");
                    Spend(p, "gold", price);
                    p["army"][Head(p) + Str(args[0])] = "0,1";
                    break;
                }
                case "PayForPvp":
                    Spend(p, "silver", Int(args[0]["needGold"]));
                    Spend(p, "gold", Int(args[0]["needDiamond"]));
                    break;
                case "GenerateChest":
                    GenerateChest(p);
                    break;
                case "CollectChest":
                    CollectChest(p, Str(args[0][0]));
                    break;
                case "ReceiveAchievementReward":
                {
                    string id = Str(args[0]);
                    Tables.Achievement a = tables.Achievements.FirstOrDefault(x => x.Id == id);
                    if (a == null || p["achievement"][id] == null || Int(p["achievement"][id]) != 0) throw new RpcError("-32013", "No reward");
                    p["achievement"][id] = 1;
                    Add(p, "gold", a.Reward);
                    Add(p, "exp", a.RewardXP);
                    break;
                }
                case "UpdateCollectState":
                    foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)args[0]) Collect(p, kv.Key, Dbl(kv.Value));
                    break;
                case "GetLeaderboard":
                    return new Reply("UpdateLeaderboard", Leaderboard(p));
                case "GetLeaderboardFriend":
                    return new Reply("UpdateLeaderboardFriend", Friends("userId", (JsonArray)args[0]));
                case "GetLeaderboardFriendFacebook":
                    return new Reply("UpdateLeaderboardFriend", Friends("facebookId", (JsonArray)args[0]));
                case "WinMission":
                    return Mission(p, Parse(args[0]), true);
                case "LoseMission":
                    return Mission(p, Parse(args[0]), false);
                case "PvpReward":
                    return PvpReward(p, Parse(args[0]));
                default:
                    throw new RpcError("-32601", "Method not found: " + method);
            }
            return new Reply("UpdateProfile", Profile(p));
        }

        // ---- players ----

        // By UserId when it is an account's (not the device's), else the player last used on the device.
        JsonObject Find(string userId, string deviceId)
        {
            JsonObject p;
            if (!string.IsNullOrEmpty(userId) && userId != deviceId && all.TryGetValue(userId, out p)) return p;
            foreach (JsonObject q in all.Values)
                if (Str(q["deviceId"]) == deviceId) return q;
            return !string.IsNullOrEmpty(userId) && all.TryGetValue(userId, out p) ? p : null;
        }

        void Claim(JsonObject p, string deviceId)
        {
            foreach (JsonObject q in all.Values.ToList())
                if (Str(q["deviceId"]) == deviceId && Str(q["userId"]) != Str(p["userId"]))
                {
                    q["deviceId"] = "";
                    Commit(Str(q["userId"]), q);
                }
            p["deviceId"] = deviceId;
        }

        // The starting profile: headquarters 1, 1000 gold, 500 iron, 50 diamonds, the first city open.
        JsonObject NewPlayer(string userId, int country)
        {
            long now = Now;
            int figuresId = all.Values.Select(q => Int(q["figuresId"])).DefaultIfEmpty(0).Max() + 1;
            JsonArray cities = new JsonArray();
            foreach (string id in cityOrder)
            {
                string open = id == cityOrder[0] ? "1" : "0";
                cities.Add(new JsonObject
                {
                    ["id"] = id, ["lv"] = id.Substring(1), ["active"] = open, ["cap"] = "0", ["capT"] = "0", ["capSum"] = "0",
                    ["isOpen"] = open, ["gainT"] = "0"
                });
            }
            JsonObject p = new JsonObject
            {
                ["userId"] = userId, ["deviceId"] = "", ["userAlias"] = "Player" + figuresId, ["password"] = "", ["facebookId"] = ""
            };
            foreach (string k in Numbers) p[k] = 0;
            p["figuresId"] = figuresId;
            p["country"] = country;
            p["gold"] = 50;
            p["silver"] = 1000;
            p["iron"] = 500;
            p["adShow"] = 1;
            p["headquarter"] = new JsonObject { ["state"] = 0, ["level"] = 1, ["time"] = now };
            p["armorWorkshop"] = new JsonObject { ["state"] = 0, ["level"] = 0, ["time"] = now };
            p["airforceWorkshop"] = new JsonObject { ["state"] = 0, ["level"] = 0, ["time"] = now };
            p["army"] = new JsonObject();
            p["unitLevel"] = new JsonObject();
            p["trainingCamp"] = new JsonObject();
            p["cities"] = cities;
            p["achievement"] = new JsonObject();
            p["chest"] = new JsonObject { ["time"] = now, ["chests"] = new JsonArray() };
            p["chestCount"] = 0;
            p["homeGainT"] = now;
            all[userId] = p;
            return p;
        }

        void Commit(string oldId, JsonObject p)
        {
            string id = Str(p["userId"]);
            if (oldId != id)
            {
                all.Remove(oldId);
                File.Delete(FileOf(oldId));
            }
            all[id] = p;
            File.WriteAllText(FileOf(id), p.ToJsonString(Indented));
        }

        string FileOf(string userId)
        {
            StringBuilder name = new StringBuilder();
            foreach (char c in userId) name.Append(char.IsLetterOrDigit(c) || c == '-' || c == '_' ? c : '_');
            return Path.Combine(folder, name + ".json");
        }

        // The profile as Player.ImportUserInfoFromHashtable reads it, after unlocking what it has reached.
        JsonObject Profile(JsonObject p)
        {
            UnlockAchievements(p);
            JsonObject o = new JsonObject { ["userId"] = Str(p["userId"]), ["userAlias"] = Str(p["userAlias"]), ["facebookId"] = Str(p["facebookId"]) };
            foreach (string k in Numbers) o[k] = Int(p[k]);
            o["serverTime"] = Now;
            foreach (string k in Parts) o[k] = p[k].ToJsonString(Plain);
            long dayStart = Now / Day * Day;
            JsonObject units = new JsonObject();
            string offer = "";
            foreach (KeyValuePair<string, int> kv in tables.PushUnitPrice)
            {
                units[Head(p) + kv.Key] = new JsonObject { ["price"] = kv.Value, ["scale"] = "PushUnitScale" };
                if (offer == "" && p["army"][Head(p) + kv.Key] == null) offer = Head(p) + kv.Key;
            }
            if (units.Count > 0)
                o["pushUnit"] = new JsonObject { ["units"] = units, ["code"] = offer, ["startTime"] = dayStart, ["endTime"] = dayStart + Day }.ToJsonString(Plain);
            if (tables.PushPacks.Count > 0)
            {
                string pack = tables.PushPacks[(int)(dayStart / Day % tables.PushPacks.Count)];
                o["pushPack"] = new JsonObject { ["id"] = pack, ["startTime"] = dayStart, ["endTime"] = dayStart + Day }.ToJsonString(Plain);
            }
            return o;
        }

        // Another account already bound to the social id is offered (BindingSocialAccount); else this
        // player takes the id as its userId.
        Reply BindSocialAccount(JsonObject p, string socialId)
        {
            JsonObject other;
            if (socialId != Str(p["userId"]) && all.TryGetValue(socialId, out other))
                return new Reply("BindingSocialAccount", new JsonObject
                {
                    ["userId"] = socialId, ["userAlias"] = Str(other["userAlias"]), ["country"] = Int(other["country"]),
                    ["exp"] = Int(other["exp"]), ["headquarter"] = other["headquarter"].ToJsonString(Plain)
                });
            p["userId"] = socialId;
            return new Reply("BindingSocialAccountSuccess", Profile(p));
        }

        // ---- buildings, units, training ----

        // A workshop or unit level {state,level,time}, as Workshop.cs / UnitLevelManager.cs change it.
        void Upgrade(JsonObject p, JsonObject b, string operate, Tables.Cost cost, int maxLevel, JsonNode restTime)
        {
            int state = Int(b["state"]);
            bool idle = state == 0 && Int(b["level"]) < maxLevel;
            switch (operate)
            {
                case "upgrade":
                    Need(idle);
                    Pay(p, cost.Gold, cost.Iron);
                    if (cost.Time == 0)
                    {
                        Complete(p, b, cost);
                    }
                    else
                    {
                        b["state"] = 1;
                        b["time"] = Now;
                    }
                    break;
                case "finishWait":
                    Need(state == 1);
                    Spend(p, "gold", Diamonds(Int(restTime), 60));
                    Complete(p, b, cost);
                    break;
                case "instantUpgrade":
                    Need(idle);
                    Spend(p, "gold", Diamonds(cost.Gold, 100) + Diamonds(cost.Iron, 50) + Diamonds(cost.Time, 60));
                    Complete(p, b, cost);
                    break;
                case "cancelUpgrade":
                    Need(state == 1);
                    Add(p, "silver", cost.Gold / 2);
                    Add(p, "iron", cost.Iron / 2);
                    b["state"] = 0;
                    b["time"] = Now;
                    break;
                case "completeUpgrade":
                    Need(state == 1);
                    Complete(p, b, cost);
                    break;
                default:
                    throw new RpcError("-32013", "No operation " + operate);
            }
        }

        void Complete(JsonObject p, JsonObject b, Tables.Cost cost)
        {
            Add(p, "exp", cost.Exp);
            b["level"] = Int(b["level"]) + 1;
            b["state"] = 0;
            b["time"] = Now;
        }

        // The camp as the client sends it; each unit more (waiting or ready) than before is paid for as
        // TrainingCamp.Training pays: gold first, any shortfall in diamonds.
        void Train(JsonObject p, JsonObject camp)
        {
            JsonObject before = (JsonObject)p["trainingCamp"];
            foreach (KeyValuePair<string, JsonNode> kv in camp)
            {
                int had = before[kv.Key] == null ? 0 : Int(before[kv.Key]["wc"]) + Int(before[kv.Key]["rc"]);
                JsonNode level = p["unitLevel"][kv.Key];
                int cost = tables.UnitTrainingCost(Short(kv.Key), level == null ? 1 : Int(level["level"]));
                for (int i = had; i < Int(kv.Value["wc"]) + Int(kv.Value["rc"]); i++)
                {
                    int lack = cost - Int(p["silver"]);
                    if (lack <= 0)
                    {
                        Add(p, "silver", -cost);
                    }
                    else
                    {
                        Spend(p, "gold", Diamonds(lack, 100));
                        p["silver"] = 0;
                    }
                }
            }
            p["trainingCamp"] = camp;
        }

        // Gold and iron first; what is short is bought with diamonds (UnitLevelManager.Upgrade).
        void Pay(JsonObject p, int gold, int iron)
        {
            int lackGold = gold - Int(p["silver"]), lackIron = iron - Int(p["iron"]);
            Spend(p, "gold", (lackGold > 0 ? Diamonds(lackGold, 100) : 0) + (lackIron > 0 ? Diamonds(lackIron, 50) : 0));
            p["silver"] = lackGold > 0 ? 0 : -lackGold;
            p["iron"] = lackIron > 0 ? 0 : -lackIron;
        }

        // Util's prices: a diamond for each started minute, 100 gold or 50 iron.
        static int Diamonds(int amount, int per)
        {
            return amount <= 0 ? 0 : (amount + per - 1) / per;
        }

        static void Spend(JsonObject p, string field, int amount)
        {
            if (amount < 0 || Int(p[field]) < amount) throw new RpcError("-32013", "Not enough " + field);
            Add(p, field, -amount);
        }

        static void Need(bool ok)
        {
            if (!ok) throw new RpcError("-32013", "Out of sync");
        }

        // ---- chests, achievements, collecting ----

        void GenerateChest(JsonObject p)
        {
            JsonArray chests = (JsonArray)p["chest"]["chests"];
            if (chests.Count >= ChestMax) return;
            int n = Int(p["chestCount"]) + 1;
            int hq = Int(p["headquarter"]["level"]);
            p["chestCount"] = n;
            chests.Add(new JsonObject
            {
                ["id"] = n.ToString(), ["silver"] = n % 3 == 1 ? 100 * hq : 0, ["iron"] = n % 3 == 2 ? 50 * hq : 0, ["gold"] = n % 3 == 0 ? 5 : 0
            });
            p["chest"]["time"] = Now;
        }

        void CollectChest(JsonObject p, string id)
        {
            JsonArray chests = (JsonArray)p["chest"]["chests"];
            JsonNode chest = chests.FirstOrDefault(c => Str(c["id"]) == id);
            Need(chest != null);
            if (chests.Count >= ChestMax) p["chest"]["time"] = Now;
            chests.Remove(chest);
            Add(p, "gold", Int(chest["gold"]));
            Add(p, "silver", Int(chest["silver"]));
            Add(p, "iron", Int(chest["iron"]));
        }

        // Each achievement reached gets "id":0 (its reward not yet taken), as AchievementPageLogic reads it.
        void UnlockAchievements(JsonObject p)
        {
            JsonObject done = (JsonObject)p["achievement"];
            foreach (Tables.Achievement a in tables.Achievements)
            {
                if (done[a.Id] != null) continue;
                int value = 0, condition = a.Condition;
                switch (a.Type)
                {
                    case "Headquarter.Level": value = Int(p["headquarter"]["level"]); break;
                    case "ArmorWorkshop.Level": value = Int(p["armorWorkshop"]["level"]); break;
                    case "AirforceWorkshop.Level": value = Int(p["airforceWorkshop"]["level"]); break;
                    case "Player.WinOffline": value = Int(p["winOffline"]); break;
                    case "Player.RankCredit": value = Int(p["rankCredit"]); break;
                    case "Player.KillSoldierOnline": value = Int(p["killSoldierOnline"]); break;
                    case "Player.KillStrongholdOnline": value = Int(p["killStrongholdOnline"]); break;
                    case "Player.KillTankOnline": value = Int(p["killTankOnline"]); break;
                    case "Player.MaxOwnerIronBase": value = Int(p["maxOwnerIronBase"]); break;
                    case "Player.Level":
                        value = tables.CmdLevel(Int(p["exp"]));
                        condition = a.Condition2;
                        break;
                    case "Boss.Level":
                        while (value < 7 && Str(City(p, "b" + (value + 1))?["cap"]) == "1") value++;
                        break;
                    case "NumOfMaxUnitLevel":
                        value = tables.ShortCodes.Count(c => Int(p["unitLevel"][Head(p) + c]?["level"]) == UnitMaxLevel);
                        break;
                    default:
                        continue;
                }
                if (value >= condition) done[a.Id] = 0;
            }
        }

        // A captured city (or "h", the home) hands over what it made since its last collection, up to
        // its capacity (LevelAndResourceData).
        void Collect(JsonObject p, string id, double time)
        {
            JsonObject city = City(p, id);
            int[] row;
            string gainKey = "gainT";
            JsonObject holder = city;
            if (id == "h")
            {
                holder = p;
                gainKey = "homeGainT";
                tables.Production[3].TryGetValue(Int(p["headquarter"]["level"]), out row);
            }
            else if (city != null && Str(city["cap"]) == "1")
            {
                tables.Production[Section(id)].TryGetValue(Int(city["lv"]), out row);
            }
            else
            {
                return;
            }
            double elapsed = time - Dbl(holder[gainKey]);
            if (row == null || elapsed <= 0) return;
            if (row[0] > 0) Add(p, "silver", (int)Math.Min(row[2], elapsed / row[0]));
            if (row[1] > 0) Add(p, "iron", (int)Math.Min(row[3], elapsed / row[1]));
            holder[gainKey] = holder == p ? (JsonNode)(long)time : (JsonNode)((long)time).ToString();
        }

        // ---- battles ----

        // WinMission / LoseMission {missionId, lost{code:n}, killed{code:{level:n}}, fightTime}: a win pays
        // the mission's MissionRewardData row (SuperBoss 1.5 times) and the killed units' UnitReward values
        // (a tenth of them outside boss missions), captures the city and opens the next.
        Reply Mission(JsonObject p, JsonObject req, bool won)
        {
            string missionId = Str(req["missionId"]) ?? "";
            JsonObject city = City(p, missionId);
            Add(p, "killOffline", Killed(req, null));
            Add(p, "deathOffline", Lost(p, req));
            Add(p, "totalGameTimes", 1);
            Add(p, "gamePlayTime", Int(req["fightTime"]));
            JsonObject result = new JsonObject();
            int xp = 0, gold = 0, iron = 0;
            if (won)
            {
                int[] row = RewardRow(Section(missionId), city == null ? 1 : Int(city["lv"]));
                xp = row[0];
                gold = row[1];
                iron = row[2];
                if (missionId.StartsWith("s"))
                {
                    gold = (int)(gold * 1.5f);
                    iron = (int)(iron * 1.5f);
                }
                float share = missionId.StartsWith("b") ? 1f : 0.1f;
                gold += (int)(KillReward(req, tables.UnitRewardGold) * share);
                iron += (int)(KillReward(req, tables.UnitRewardIron) * share);
                Add(p, "winOffline", 1);
                if (city != null && Str(city["cap"]) != "1")
                {
                    Capture(p, city);
                    result["missionId"] = missionId;
                }
            }
            Add(p, "silver", gold);
            Add(p, "iron", iron);
            Add(p, "exp", xp);
            result["gold"] = gold;
            result["iron"] = iron;
            result["xp"] = xp;
            result["vsPoint"] = 0;
            result["userData"] = Profile(p);
            return new Reply("UpdataGameRewardInfo", result);
        }

        void Capture(JsonObject p, JsonObject city)
        {
            string now = Now.ToString();
            city["cap"] = "1";
            city["capT"] = now;
            city["gainT"] = now;
            city["capSum"] = (Int(city["capSum"]) + 1).ToString();
            int next = cityOrder.IndexOf(Str(city["id"])) + 1;
            JsonObject nextCity = next > 0 && next < cityOrder.Count ? City(p, cityOrder[next]) : null;
            if (nextCity != null)
            {
                nextCity["isOpen"] = "1";
                nextCity["active"] = "1";
            }
            int mines = ((JsonArray)p["cities"]).Count(c => Str(c["id"]).StartsWith("i") && Str(c["cap"]) == "1");
            p["maxOwnerIronBase"] = Math.Max(Int(p["maxOwnerIronBase"]), mines);
        }

        // PvpReward {lost, killed, fightTime, myLevel, enemyLevel, result, killStronghold}: a win gives 20
        // rank credit and the enemy-city reward of the headquarters level, a loss takes 10; rising into a
        // better VSRatingData band pays that band's bonus as the extra reward.
        Reply PvpReward(JsonObject p, JsonObject req)
        {
            string outcome = Str(req["result"]);
            bool won = outcome == "Win";
            int before = Int(p["rankCredit"]);
            int vsPoint = won ? 20 : outcome == "Lose" ? -Math.Min(10, before) : 0;
            Add(p, "rankCredit", vsPoint);
            Add(p, "killOnline", Killed(req, null));
            Add(p, "deathOnline", Lost(p, req));
            Add(p, "killSoldierOnline", Killed(req, "soldier"));
            Add(p, "killTankOnline", Killed(req, "armor"));
            Add(p, "killStrongholdOnline", Int(req["killStronghold"]));
            Add(p, "totalGameTimes", 1);
            Add(p, "gamePlayTime", Int(req["fightTime"]));
            int[] row = won ? RewardRow(0, Int(p["headquarter"]["level"])) : new int[3];
            Tables.Band was = tables.VSRating(before), now = tables.VSRating(Int(p["rankCredit"]));
            int extraGold = won && now.Id > was.Id ? now.Silver : 0;
            int extraIron = won && now.Id > was.Id ? now.Iron : 0;
            Add(p, "exp", row[0]);
            Add(p, "silver", row[1] + extraGold);
            Add(p, "iron", row[2] + extraIron);
            return new Reply("UpdataGameRewardInfo", new JsonObject
            {
                ["gold"] = row[1], ["iron"] = row[2], ["xp"] = row[0], ["vsPoint"] = vsPoint, ["extraGold"] = extraGold,
                ["extraIron"] = extraIron, ["lastRankCredit"] = Int(p["rankCredit"]), ["userData"] = Profile(p)
            });
        }

        // MissionRewardData sections: [0] enemy and super boss, [1] iron mine, [2] boss; row n is level n.
        int[] RewardRow(int section, int level)
        {
            List<int[]> rows = tables.MissionRewards[section];
            return rows[Math.Max(1, Math.Min(level, rows.Count)) - 1];
        }

        static int Section(string cityId)
        {
            return cityId.StartsWith("i") ? 1 : cityId.StartsWith("b") ? 2 : 0;
        }

        // The units lost in a battle leave the player's trained ones (the camp's ready count); returns how many.
        static int Lost(JsonObject p, JsonObject req)
        {
            JsonObject lost = (JsonObject)req["lost"] ?? new JsonObject();
            foreach (KeyValuePair<string, JsonNode> kv in lost)
            {
                JsonNode unit = p["trainingCamp"][kv.Key];
                if (unit != null) unit["rc"] = Math.Max(0, Int(unit["rc"]) - Int(kv.Value)).ToString();
            }
            return lost.Sum(kv => Int(kv.Value));
        }

        // Units killed, all or of one UnitInitAttr category.
        int Killed(JsonObject req, string category)
        {
            int count = 0;
            foreach (KeyValuePair<string, JsonNode> unit in (JsonObject)req["killed"] ?? new JsonObject())
            {
                string c;
                if (category != null && (!tables.Category.TryGetValue(Short(unit.Key), out c) || c != category)) continue;
                foreach (KeyValuePair<string, JsonNode> level in (JsonObject)unit.Value) count += Int(level.Value);
            }
            return count;
        }

        // The killed units' rewards, looked up as the client does (the code less its first letter).
        static int KillReward(JsonObject req, Dictionary<string, int[]> table)
        {
            int sum = 0;
            foreach (KeyValuePair<string, JsonNode> unit in (JsonObject)req["killed"] ?? new JsonObject())
                foreach (KeyValuePair<string, JsonNode> level in (JsonObject)unit.Value)
                    sum += Tables.UnitReward(table, unit.Key.Substring(1), int.Parse(level.Key)) * Int(level.Value);
            return sum;
        }

        // ---- leaderboards ----

        // Every player with a country, by rank credit and then level, best first.
        List<JsonObject> Ranked()
        {
            return all.Values.Where(q => Int(q["country"]) != 0)
                .OrderByDescending(q => Int(q["rankCredit"])).ThenByDescending(q => tables.CmdLevel(Int(q["exp"])))
                .ThenBy(q => Int(q["figuresId"])).ToList();
        }

        JsonObject Row(JsonObject q, int rank)
        {
            return new JsonObject
            {
                ["rank"] = rank, ["id"] = Int(q["figuresId"]), ["userAlias"] = Str(q["userAlias"]), ["exp"] = Int(q["exp"]),
                ["rankCredit"] = Int(q["rankCredit"]), ["country"] = Int(q["country"])
            };
        }

        // {rank, topPlayers: the best 50, relatePlayers: the player and two either side}.
        JsonObject Leaderboard(JsonObject p)
        {
            List<JsonObject> ranked = Ranked();
            int me = ranked.FindIndex(q => Str(q["userId"]) == Str(p["userId"]));
            JsonArray top = new JsonArray(), relate = new JsonArray();
            for (int i = 0; i < ranked.Count; i++)
            {
                if (i < 50) top.Add(Row(ranked[i], i + 1));
                if (Math.Abs(i - me) <= 2) relate.Add(Row(ranked[i], i + 1));
            }
            return new JsonObject { ["rank"] = me + 1, ["topPlayers"] = top, ["relatePlayers"] = relate };
        }

        // {friendPlayers}: the players whose userId (a bound Google account) or facebookId is listed.
        JsonObject Friends(string field, JsonArray ids)
        {
            HashSet<string> wanted = new HashSet<string>(ids.Select(Str));
            List<JsonObject> ranked = Ranked();
            JsonArray friends = new JsonArray();
            for (int i = 0; i < ranked.Count; i++)
                if (!string.IsNullOrEmpty(Str(ranked[i][field])) && wanted.Contains(Str(ranked[i][field]))) friends.Add(Row(ranked[i], i + 1));
            return new JsonObject { ["friendPlayers"] = friends };
        }

        // ---- helpers ----

        static JsonObject City(JsonObject p, string id)
        {
            return (JsonObject)((JsonArray)p["cities"]).FirstOrDefault(c => Str(c["id"]) == id);
        }

        // DataUtil.GetCountryHeadCode: G for DE (2), R otherwise.
        static string Head(JsonObject p)
        {
            return Int(p["country"]) == 2 ? "G" : "R";
        }

        static string Short(string code)
        {
            return code.Length == 3 ? code.Substring(1) : code;
        }

        static string Hash(string password)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
        }

        static JsonObject Parse(JsonNode node)
        {
            return node is JsonObject ? (JsonObject)node : (JsonObject)JsonNode.Parse(Str(node));
        }

        static void Add(JsonObject p, string field, int amount)
        {
            p[field] = Int(p[field]) + amount;
        }

        static string Str(JsonNode n)
        {
            if (n == null) return null;
            return n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        }

        static double Dbl(JsonNode n)
        {
            string s = Str(n);
            return string.IsNullOrEmpty(s) ? 0 : double.Parse(s, CultureInfo.InvariantCulture);
        }

        static int Int(JsonNode n)
        {
            return (int)Dbl(n);
        }
    }
}
