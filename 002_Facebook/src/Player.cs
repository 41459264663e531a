/*
 * The signed-in player's profile as the server sends it: identity, country, currencies (Gold is
 * diamonds, Silver the gold shown, Iron), commander experience and level, and the battle
 * statistics. Bound values sit in EZData properties so the menus refresh when they change.
 * ImportUserInfoFromHashtable fills the player and hands each part of the profile to its owner:
 * the three workshops, the training camp, unit levels, army, cities, achievements, chests and the
 * push offers. A level gained beyond the locally recorded commander level pops the level-up page.
 */
using System;
using System.Collections;
using UnityEngine;
using EZData;

public class Player : Context
{
    private const string CMD_LEVEL_RECORD = "CmdLevelRecord";

    private static Player _instance = null;
    public static Player Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Player();
            }
            return _instance;
        }
    }

    private readonly Property<int> _privateGoldProperty = new Property<int>();
    public Property<int> GoldProperty { get { return _privateGoldProperty; } }
    public int Gold { get { return GoldProperty.GetValue(); } set { GoldProperty.SetValue(value); } }

    private readonly Property<int> _privateSilverProperty = new Property<int>();
    public Property<int> SilverProperty { get { return _privateSilverProperty; } }
    public int Silver { get { return SilverProperty.GetValue(); } set { SilverProperty.SetValue(value); } }

    private readonly Property<int> _privateIronProperty = new Property<int>();
    public Property<int> IronProperty { get { return _privateIronProperty; } }
    public int Iron { get { return IronProperty.GetValue(); } set { IronProperty.SetValue(value); } }

    private readonly Property<string> _privateUserAliasProperty = new Property<string>();
    public Property<string> UserAliasProperty { get { return _privateUserAliasProperty; } }
    public string UserAlias { get { return UserAliasProperty.GetValue(); } set { UserAliasProperty.SetValue(value); } }

    private readonly Property<int> _privateLevelProperty = new Property<int>();
    public Property<int> LevelProperty { get { return _privateLevelProperty; } }
    public int Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

    private readonly Property<int> _privateExpProperty = new Property<int>();
    public Property<int> ExpProperty { get { return _privateExpProperty; } }
    public int Exp { get { return ExpProperty.GetValue(); } set { ExpProperty.SetValue(value); } }

    private readonly Property<int> _privateRankCreditProperty = new Property<int>();
    public Property<int> RankCreditProperty { get { return _privateRankCreditProperty; } }
    public int RankCredit { get { return RankCreditProperty.GetValue(); } set { RankCreditProperty.SetValue(value); } }

    private Country country = Country.None;
    /// <summary>
    /// Setting the country also sets the battle country kept by GlobalStateKeeper.
    /// </summary>
    public Country Country
    {
        get { return country; }
        set
        {
            country = value;
            GlobalStateKeeper.Instance.SetPlayerCountry(value);
        }
    }

    /// <summary>
    /// The country as the server numbers it, sent with every RPC and compared with leaderboard rows.
    /// </summary>
    public string CountryID { get { return ((int)country).ToString(); } }

    /// <summary>
    /// Letter that starts the full code of every unit of the player's country.
    /// </summary>
    public string UnitHeadCode { get { return DataUtil.GetCountryHeadCode(country); } }

    public string UserId { get; set; }
    public string FacebookId { get; set; }
    /// <summary>
    /// The player's number on the leaderboards.
    /// </summary>
    public int FiguresId { get; set; }
    public bool ADShow { get; set; }

    public int WinOffline { get; set; }
    public int KillOffline { get; set; }
    public int DeathOffline { get; set; }
    public int KillOnline { get; set; }
    public int DeathOnline { get; set; }
    public int KillSoldierOnline { get; set; }
    public int KillTankOnline { get; set; }
    public int KillStrongholdOnline { get; set; }
    public int MaxOwnerIronBase { get; set; }
    public int TotalGameTimes { get; set; }
    /// <summary>
    /// Seconds played in all.
    /// </summary>
    public int GamePlayTime { get; set; }

    private Player()
    {
        UserId = MonoSingleton<DeviceInfo>.inst.DeviceId;
        FacebookId = string.Empty;
        ADShow = true;
        Level = 1;
    }

    public void AddExp(int _exp)
    {
        Exp += _exp;
        RefreshLevel();
    }

    /// <summary>
    /// Diamonds cover the whole price.
    /// </summary>
    public bool CanBuy(Price _price)
    {
        return _price != null && Gold >= _price.Totle;
    }

    /// <summary>
    /// A new account starts from level 1 again, so the level-up record is dropped.
    /// </summary>
    public static void ClearCmdLevelRecord()
    {
        PersistentDataHelper.Remove(CMD_LEVEL_RECORD);
    }

    private void RefreshLevel()
    {
        Level = Util.GetPlayerLevel(Exp);
        int recorded = int.Parse(PersistentDataHelper.GetValue(CMD_LEVEL_RECORD, "0"));
        if (Level > recorded)
        {
            PersistentDataHelper.SetValueAndSave(CMD_LEVEL_RECORD, Level.ToString());
            // The first level seen on a device is only recorded; later rises are announced.
            if (recorded > 0)
            {
                PlayerUpgradePage.Pop(Level);
            }
        }
    }

    public void ImportUserInfoFromHashtable(Hashtable _table)
    {
        UserId = GetString(_table, "userId", UserId);
        UserAlias = GetString(_table, "userAlias", UserAlias);
        FacebookId = GetString(_table, "facebookId", FacebookId);
        if (_table.ContainsKey("country"))
        {
            Country = (Country)GetInt(_table, "country");
        }
        FiguresId = GetInt(_table, "figuresId");
        Gold = GetInt(_table, "gold");
        Silver = GetInt(_table, "silver");
        Iron = GetInt(_table, "iron");
        RankCredit = GetInt(_table, "rankCredit");
        ADShow = GetInt(_table, "adShow") != 0;

        WinOffline = GetInt(_table, "winOffline");
        KillOffline = GetInt(_table, "killOffline");
        DeathOffline = GetInt(_table, "deathOffline");
        KillOnline = GetInt(_table, "killOnline");
        DeathOnline = GetInt(_table, "deathOnline");
        KillSoldierOnline = GetInt(_table, "killSoldierOnline");
        KillTankOnline = GetInt(_table, "killTankOnline");
        KillStrongholdOnline = GetInt(_table, "killStrongholdOnline");
        MaxOwnerIronBase = GetInt(_table, "maxOwnerIronBase");
        TotalGameTimes = GetInt(_table, "totalGameTimes");
        GamePlayTime = GetInt(_table, "gamePlayTime");

        if (_table.ContainsKey("serverTime"))
        {
            ServersTime.Inst.SetServerTime(double.Parse(_table["serverTime"].ToString()));
        }

        // The buildings come first: unit unlocks and population depend on their levels.
        Headquarter.Inst.Load(GetString(_table, "headquarter", null));
        ArmorWorkshop.Inst.Load(GetString(_table, "armorWorkshop", null));
        AirforceWorkshop.Inst.Load(GetString(_table, "airforceWorkshop", null));
        ArmyManager.Inst.ImportArmyData(GetString(_table, "army", null));
        UnitLevelManager.Inst.Load(GetString(_table, "unitLevel", null));
        TrainingCamp.Inst.Load(GetString(_table, "trainingCamp", null));
        CityManager.inst.Import(GetString(_table, "cities", null));
        if (_table.ContainsKey("achievement"))
        {
            AchievementManager.inst.ImportAchievementData(_table["achievement"].ToString());
        }
        if (_table.ContainsKey("chest"))
        {
            ChestManager.inst.Init(_table["chest"].ToString());
        }
        PushUnitManager.inst.Import(GetString(_table, "pushUnit", null));
        PushPackManager.inst.Import(GetString(_table, "pushPack", null));

        Exp = GetInt(_table, "exp");
        RefreshLevel();
    }

    private static string GetString(Hashtable _table, string _key, string _default)
    {
        if (_table.ContainsKey(_key) && _table[_key] != null)
        {
            return _table[_key].ToString();
        }
        return _default;
    }

    private static int GetInt(Hashtable _table, string _key)
    {
        if (_table.ContainsKey(_key) && _table[_key] != null)
        {
            return (int)double.Parse(_table[_key].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }
        return 0;
    }
}
