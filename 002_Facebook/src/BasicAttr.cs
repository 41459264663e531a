/*
 * Loads the game's unit, building, resource, achievement and rating tables from text resources
 * into a lazily created singleton, and lets gameplay code read them by unit code and level. Each
 * table comes from its own resource: a whitespace-separated table, flat JSON maps, or XML trees.
 * Rows are keyed by unit short code joined to a level with "@", or by plain integer level. Most
 * getters turn the given code into a short code through DataUtil first, and on a miss they return
 * a placeholder object or sentinel number rather than throwing. A pooled Bomb behaviour falls
 * toward a target height, then damages every unit of the opposing team within its owner's hit
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

using MyDebug;
using Debug = MyDebug.Debug;
/// <summary>
/// Holds every parsed config table. Each table is filled by one Load method, and all loads run in
/// the constructor and again on ReloadConfigData.
/// </summary>
public class BasicAttrManager
{
    /// <summary>
    /// Private so that the only way to get an instance is the instance property, which parses all
    /// config the first time it is read.
    /// </summary>
    private BasicAttrManager()
    {
        LoadAllConfigData();

    }
    /// <summary>
    /// Created on first read of instance and never replaced afterwards; ReloadConfigData refills
    /// this same object.
    /// </summary>
    private static BasicAttrManager _inst = null;
    
    /// <summary>
    /// Achievement groups keyed by the group's id attribute; each list keeps the file order of that
    /// group's entries. GetAchievementObject indexes into it by position.
    /// </summary>
    public Dictionary<string, List<AchievementObj>> AchievementDataDic { get; private set; }
    public List<VSRating> VSRatingDataList { get; private set; }
    /// <summary>
    /// Maps the JSON keys (level numbers as strings) to their values. LoadCmdLevelUpData replaces
    /// the whole table on each load.
    /// </summary>
    private Hashtable cmdLevelUpData = new Hashtable();
    /// <summary>
    /// Keys are "shortCode@level"; for example, a unit "abc" at level 3 is stored under "abc@3".
    /// </summary>
    private Dictionary<string, UnitUpgradeCost> unitUpgradeCostDataDic = new Dictionary<string, UnitUpgradeCost>();
    private Dictionary<string, UnitTrainingCost> unitTrainingCostDataDic = new Dictionary<string, UnitTrainingCost>();

    private Dictionary<string, UnitInitAttr> unitInitAttrDic = new Dictionary<string, UnitInitAttr>();
    private Dictionary<string, UnitUpgradeAttr> unitUpgradeAttrDic = new Dictionary<string, UnitUpgradeAttr>();

    /// <summary>
    /// Keyed by the integer level attribute of each row; a repeated level keeps the last row read.
    /// </summary>
    private Dictionary<int, HeadquarterStageData> headquarterStageDataDic = new Dictionary<int, HeadquarterStageData>();
    private Dictionary<int, WorkshopStageData> armorWorkshopDataDic = new Dictionary<int, WorkshopStageData>();
    private Dictionary<int, WorkshopStageData> airforceWorkshopDataDic = new Dictionary<int, WorkshopStageData>();

    private Dictionary<int, LevelAndResource> goldlevelAndResourceDataDic = new Dictionary<int, LevelAndResource>();
    private Dictionary<int, LevelAndResource> ironlevelAndResourceDataDic = new Dictionary<int, LevelAndResource>();
    private Dictionary<int, LevelAndResource> bosslevelAndResourceDataDic = new Dictionary<int, LevelAndResource>();
    private Dictionary<int, LevelAndResource> headquarterlevelAndResourceDataDic = new Dictionary<int, LevelAndResource>();

    /// <summary>
    /// Display order per unit short code, read from the UnitSortIndex JSON; lower numbers sort
    /// first.
    /// </summary>
    private Dictionary<string, int> unitSortIndex = new Dictionary<string, int>();

    /// <summary>
    /// Sorted by short code, then max unit level, then workshop level after loading.
    /// GetUnitLevelLimitCond relies on that order to return the lowest sufficient limit.
    /// </summary>
    public List<UnitLevelLimitCond> unitLevelLimitCond = new List<UnitLevelLimitCond>();

    /// <summary>
    /// Every short code from UnitSortIndex, ordered by its sort index. A unit's position in this
    /// list is what GetUnitIndex returns.
    /// </summary>
    private List<string> unitShortCodeList = new List<string>();
    /// <summary>
    /// Each loader clears or recreates its own table before filling it, so calling this again
    /// replaces data rather than appending. The two workshop tables share one loader and differ
    /// only by resource name.
    /// </summary>
    void LoadAllConfigData()
    {
        LoadCmdLevelUpData();
        LoadUnitInitAttr();
        LoadUnitUpgradeCost();
        LoadUnitTrainingCost();
        LoadUnitUpgradeAttr();
        LoadHeadquarterStageData();
        LoadWorkshopStageData(armorWorkshopDataDic, "ArmorWorkshopData");
        LoadWorkshopStageData(airforceWorkshopDataDic, "AirforceWorkshopData");
        LoadLevelAndResourceDic();

        LoadAchievementData();
        LoadVSRatingData();

        LoadUnitLevelLimitCond();
        LoadUnitSortIndex();
    }

    /// <summary>
    /// Does nothing before the singleton exists; in that case the first read of instance loads
    /// fresh data anyway.
    /// </summary>
    public static void ReloadConfigData()
    {
        if (_inst != null)
        {
            _inst.LoadAllConfigData();
        }
    }

	/// <summary>
	/// Lazy creation with no locking, so the first read pays the full parse cost of every config
	/// resource.
	/// </summary>
	public static BasicAttrManager instance
    {
        get
        {
            if (_inst == null)
            {
                _inst = new BasicAttrManager();
            }
            return _inst;
        }
    }

    public void Awake()
    {
    }

    #region New Config
    /// <summary>
    /// Reads a plain-text table in which each line is one unit and columns are split by any
    /// whitespace. Columns map by position to fieldNameArray, so the file's column order must match
    /// that array.
    /// </summary>
    public void LoadUnitInitAttr()
    {
        unitInitAttrDic.Clear();
        string text = Util.GetRecourceText("UnitInitAttr");
        text = text.Trim();
        string expr = null;
        Regex reg = null;
        // Collapses runs of newlines, so blank lines between records do not produce extra records.
        expr = @"\n+";
        reg = new Regex(expr);
        text = reg.Replace(text, "\n");

        // Any whitespace run, including a carriage return left from CRLF line ends, later becomes
        // a single comma.
        expr = @"\s+";
        reg = new Regex(expr);

        
        string[] fieldNameArray = {"code", "popu", "atkFreq", "bulletNum", "bulletInterval", "atkDist", "damageDist", "aimDuration",
                                "damage", "hp", "speed", "buildTime","avoid","cri","category"              
                        };
       
        // For example, the line "  u1   2  0.5" becomes "u1,2,0.5" after the replace and trims
        // below, then splits into three fields: code, popu and atkFreq.
        string[] records = text.Split('\n');
       
        foreach (string rec in records)
        {
            string str = rec;
            str = reg.Replace(str, ",");
            str = str.TrimStart(',');           
            str = str.TrimEnd(',');            
            string[] subStr = (str).Split(',');           

            UnitInitAttr data = new UnitInitAttr();
            
            // Columns beyond the fifteen named fields are ignored. Missing trailing columns leave
            // those fields at their defaults, and a value that fails int.Parse or float.Parse
            // throws and stops the whole load.
            for (int j = 0; j < subStr.Length; j++)
            {
                if (j >= fieldNameArray.Length)
                {
                    break;
                }
                string val = subStr[j];
                switch (fieldNameArray[j])
                {
                    case "code":
                        data.code = val;
                        break;
                    case "popu":
                        data.popu = int.Parse(val);
                        break;
                    case "atkFreq":
                        data.atkFreq = float.Parse(val);
                        break;
                    case "bulletNum":
                        data.bulletNum = int.Parse(val);
                        break;
                    case "bulletInterval":
                        data.bulletInterval = float.Parse(val);
                        break;
                    case "atkDist":
                        data.atkDist = float.Parse(val);
                        break;
                    case "damageDist":
                        data.damageDist = float.Parse(val);
                        break;
                    case "aimDuration":
                        data.aimDuration = float.Parse(val);
                        break;
                    case "damage":
                        data.damage = float.Parse(val);
                        break;
                    case "hp":
                        data.hp = int.Parse(val);
                        break;
                    case "speed":
                        data.speed = int.Parse(val);
                        break;
                    case "buildTime":
                        data.buildTime = float.Parse(val);
                        break;
                    case "avoid":
                        data.avoid = float.Parse(val);
                        break;
                    case "cri":
                        data.cri = float.Parse(val);
                        break;
                    // Only the three literal strings map to a category. Any other value is logged,
                    // and the field keeps whatever UnitInitAttr sets by default.
                    case "category":
                        switch (val) {
                            case "soldier":
                            data.category = ArmyCategory.SOLDIERS;
                                break;
                            case "armor":
                                data.category = ArmyCategory.ARMOR;
                                break;
                            case "airforce":
                                data.category = ArmyCategory.AIRFORCE;
                            break;
                        default:
                            Debug.LogError(val+" not define for army category");
                            break;
                        }
                        break;
                    default:
                        break;
                }
            }
            // A later line with the same code overwrites the earlier one, and rows are stored
            // under whatever the first column holds.
            unitInitAttrDic[data.code] = data;

        }
    }

    /// <summary>
    /// Get Init Attribute by unit code or unit short code.
    /// </summary>
    /// <param name="_unitCode"></param>
    /// <returns></returns>
    public UnitInitAttr GetUnitInitAttr(string _unitCode)
    {
        UnitInitAttr data = null;             
        // Tries the string exactly as given first, so full codes stored in the file still match.
        // Only on a miss is it reduced to a short code for a second lookup.
        if (unitInitAttrDic.ContainsKey(_unitCode))
        {
            data = unitInitAttrDic[_unitCode];
            
        }
        else
        {
            string shortCode = DataUtil.GetUnitShortCode(_unitCode);
            unitInitAttrDic.TryGetValue(shortCode, out data);
        }
        if (data == null)
        {
            // Returns null after logging, so callers must check; GetUnitCategory and GetUnitPopu
            // below turn null into their own defaults.
            Debug.LogError(_unitCode+"  not config");
        }
       
        return data;
    }

    public ArmyCategory GetUnitCategory(string _unitCode)
    {
        // Falls back to SOLDIERS when the unit has no config row, so an unknown code reads as a
        // soldier.
        ArmyCategory ret = ArmyCategory.SOLDIERS;
        UnitInitAttr initAttr = GetUnitInitAttr(_unitCode);
       
        if(initAttr!=null)
        {
            ret = initAttr.category;
        }
        return ret;

    }

    public int GetUnitPopu(string _unitCode)
    {
        UnitInitAttr initAttr = GetUnitInitAttr(_unitCode);
        if (initAttr != null)
        {
            return initAttr.popu;
        }
        // A missing unit gets a very large population cost instead of null.
        return 999999;
    }
    


    /// <summary>
    /// Clear runs on the old table, which is then replaced by the newly parsed one.
    /// </summary>
    void LoadCmdLevelUpData()
    {
        cmdLevelUpData.Clear();
        string jsonText = Util.GetRecourceText("CmdLevelData");
        cmdLevelUpData = MiniJsonExtensions.hashtableFromJson(jsonText);
    }

    /// <summary>
    /// Inputs below 1 are clamped, so level 0 or a negative level reads the entry for "1". A level
    /// with no entry returns int.MaxValue.
    /// </summary>
    public int GetTotalCmdExpAtLevel(int curLevel)
    {
        int expCost = int.MaxValue;
        if (curLevel < 1)
        {
            curLevel = 1;
        }
        if (cmdLevelUpData.Contains(curLevel.ToString()))
        {
            // The stored value is cast to string before parsing, so each JSON value must be a
            // string for this cast to succeed.
            expCost = int.Parse((string)cmdLevelUpData[curLevel.ToString()]);
        }

        return expCost;
    }

    

    #endregion //new config
    /// <summary>
    /// Expects a root element whose children are unit nodes, each with a code attribute. Every
    /// child of a unit is a level row with level, gold, iron, time and expAdd attributes, and a
    /// missing attribute throws when its Value is read.
    /// </summary>
    void LoadUnitUpgradeCost()
    {
        unitUpgradeCostDataDic.Clear();
        string text = Util.GetRecourceText("UnitUpgradeCost");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];

        foreach (XmlNode unitNode in root.ChildNodes)
        {
            string code = unitNode.Attributes["code"].Value;
            foreach (XmlNode levelNode in unitNode)
            {
                string level = levelNode.Attributes["level"].Value;
                int gold = int.Parse(levelNode.Attributes["gold"].Value);
                int iron = int.Parse(levelNode.Attributes["iron"].Value);
                // The configured time is multiplied by 60, so time="5" is stored as 300.
                int time = int.Parse(levelNode.Attributes["time"].Value)*60;
                int expAdd= int.Parse(levelNode.Attributes["expAdd"].Value);

                UnitUpgradeCost costData = new UnitUpgradeCost(gold, iron, time, expAdd);
                // The level text is used as written, so "03" and "3" would form different keys.
                unitUpgradeCostDataDic[code + "@" + level] = costData;

            }
        }
    }
    /// <summary>
    /// curLevel:当前等级
    /// </summary>
    /// <param name="_curLevel"></param>
    /// <returns></returns>
    public UnitUpgradeCost GetUnitUpgradeCost(string _unitCode, int _curLevel)
    {
        UnitUpgradeCost costData = null;
        // Always reduces to the short code, so the cost file must be keyed by short codes;
        // _curLevel is the level being upgraded from.
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);        
        string configKey = shortCode +"@"+ _curLevel;

        unitUpgradeCostDataDic.TryGetValue(configKey, out costData);
        if (costData == null)
        {
            // A miss at level 12 is logged only as a warning that the unit is at max level; a miss
            // at any other level is logged as an error.
            if (_curLevel != 12)
            {
                Debug.LogError(configKey + "  not config upgrade data");
            }
            else
            {
                Debug.LogWarning(_unitCode+" at max level "+_curLevel);
            }
            // On a miss the cost is huge and expAdd is zero, which callers receive instead of
            // null.
            costData = new UnitUpgradeCost(99999999, 99999999, 99999999, 0);
        }
        return costData;
    }

    void LoadUnitTrainingCost()
    {
        unitTrainingCostDataDic.Clear();
        string text = Util.GetRecourceText("UnitTrainingCost");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];

        foreach (XmlNode unitNode in root.ChildNodes)
        {
            string code = unitNode.Attributes["code"].Value;
            foreach (XmlNode levelNode in unitNode)
            {
                string level = levelNode.Attributes["level"].Value;
                int gold = int.Parse(levelNode.Attributes["gold"].Value);
                // Training cost reads only gold from the file; iron is fixed at zero for every
                // loaded row.
                int iron = 0;

                UnitTrainingCost costData = new UnitTrainingCost(gold, iron);
                unitTrainingCostDataDic[code + "@" + level] = costData;

            }
        }
    }
    /// <summary>
    /// curLevel:当前等级
    /// </summary>
    /// <param name="_curLevel"></param>
    /// <returns></returns>
    public UnitTrainingCost GetUnitTrainingCost(string _unitCode, int _curLevel)
    {
        UnitTrainingCost costData = null;
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);
        string configKey = shortCode + "@" + _curLevel;

        unitTrainingCostDataDic.TryGetValue(configKey, out costData);
        // A miss returns a huge gold and iron cost instead of null.
        if (costData == null)
        {
            costData = new UnitTrainingCost(99999999, 99999999);
        }
        return costData;
    }


    /// <summary>
    /// Each level row may carry any set of attributes. An attribute is kept only when its name
    /// exactly matches a UnitAttrType member, so "level" and any misspelled or differently cased
    /// names are skipped.
    /// </summary>
    void LoadUnitUpgradeAttr()
    {
        unitUpgradeAttrDic.Clear();
        string text = Util.GetRecourceText("UnitUpgradeAttr");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];
        System.Type unitAttrType = typeof(UnitAttrType);
        foreach (XmlNode unitNode in root.ChildNodes)
        {
            string code = unitNode.Attributes["code"].Value;
            foreach (XmlNode levelNode in unitNode.ChildNodes)
            {
                UnitUpgradeAttr attrData = new UnitUpgradeAttr();
                // Level is parsed to an int here, so "03" is stored under "@3", unlike the cost
                // tables that keep the raw text.
                int level = int.Parse(levelNode.Attributes["level"].Value);
                foreach (XmlAttribute attr in levelNode.Attributes)
                {
                    string attrName = attr.Name;
                    if (Enum.IsDefined(unitAttrType, attrName))
                    {
                        UnitAttrType attrType = (UnitAttrType)Enum.Parse(unitAttrType, attrName);
                        attrData.SetAttr(attrType, float.Parse(attr.Value));
                    }
                }

                unitUpgradeAttrDic[code + "@" + level] = attrData;

            }
        }
    }

    /// <summary>
    /// A miss returns an empty UnitUpgradeAttr, so summing over unconfigured levels adds nothing.
    /// </summary>
    public UnitUpgradeAttr GetUnitUpgradeAttr(string _unitCode, int _curLevel)
    {
        UnitUpgradeAttr attrData = null;
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);
        string configKey = shortCode + "@" + _curLevel;

        unitUpgradeAttrDic.TryGetValue(configKey, out attrData);
        if (attrData == null)
        {           
            attrData = new UnitUpgradeAttr();
        }
        return attrData;
    }


    /// <summary>
    /// 计算兵的累积升级效果
    /// 如升足5级的效果，升级公式不是线性而是幂
    /// 只累加到_totalLevel-1,因为初始配置中已经包括第1级的效果
    /// 升级只升到_totalLevel级
    /// </summary>
    /// <param name="_unitCode"></param>
    /// <param name="_totalLevel">累计到哪一级</param>
    /// <returns></returns>
    public UnitUpgradeAttr CalcTotalUnitUpgradeAttr(string _unitCode, int _totalLevel)
    {
        UnitUpgradeAttr totalAttr = new UnitUpgradeAttr();
        // Sums levels 1 through _totalLevel-1. For example, _totalLevel 4 merges the entries of
        // levels 1, 2 and 3 through AddAttr, and _totalLevel 1 or less returns an empty object.
        for (int i = 1; i < _totalLevel; i++)
        {
            UnitUpgradeAttr curLevelAttr = GetUnitUpgradeAttr(_unitCode, i);
            foreach (var kv in curLevelAttr.AttrDic)
            {
                totalAttr.AddAttr(kv.Key, kv.Value);
            }
        }
        return totalAttr;
    }


    /// <summary>
    /// Each child of the root is one headquarter level with its upgrade cost, time, population,
    /// resource capacities and cmdExp.
    /// </summary>
    void LoadHeadquarterStageData()
    {
        headquarterStageDataDic.Clear();
        string text = Util.GetRecourceText("HeadquarterData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];
        foreach (XmlNode levelNode in root.ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            HeadquarterStageData stageData = new HeadquarterStageData();
            stageData.upgradeNeedGold = int.Parse(levelNode.Attributes["goldNeed"].Value);
            stageData.upgradeNeedIron = int.Parse(levelNode.Attributes["ironNeed"].Value);
            // timeNeed is parsed as an integer here and multiplied by 60, so "2" becomes 120.
            stageData.upgradeNeedTime = int.Parse(levelNode.Attributes["timeNeed"].Value) * 60;
            stageData.popu = int.Parse(levelNode.Attributes["popu"].Value);
            stageData.goldCapacity = int.Parse(levelNode.Attributes["goldCapacity"].Value);
            stageData.ironCapacity = int.Parse(levelNode.Attributes["ironCapacity"].Value);
            stageData.cmdExp = int.Parse(levelNode.Attributes["cmdExp"].Value);
            headquarterStageDataDic[level] = stageData;
        }
    }
    /// <summary>
    /// A missing level yields a fresh default object, never null.
    /// </summary>
    public HeadquarterStageData GetHeadquarterStageData(int _level)
    {
        HeadquarterStageData ret = null;
        if (!headquarterStageDataDic.TryGetValue(_level, out ret))
        {
            ret = new HeadquarterStageData();
        }
        return ret;
    }

    /// <summary>
    /// Loads one workshop table into the caller's dictionary; the armor and air force files share
    /// this layout, including the hqMinLev attribute.
    /// </summary>
    void LoadWorkshopStageData(Dictionary<int, WorkshopStageData> _dic, string _fileName)
    {
        _dic.Clear();
        string text = Util.GetRecourceText(_fileName);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];

        foreach (XmlNode levelNode in root.ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            WorkshopStageData stageData = new WorkshopStageData();
            stageData.upgradeNeedGold = int.Parse(levelNode.Attributes["goldNeed"].Value);
            stageData.upgradeNeedIron = int.Parse(levelNode.Attributes["ironNeed"].Value);
            // timeNeed may be fractional. It is multiplied by 60 and truncated toward zero, so
            // "1.5" gives 90 and "0.01" gives 0.
            stageData.upgradeNeedTime = (int)(float.Parse(levelNode.Attributes["timeNeed"].Value) * 60);
            stageData.popu = int.Parse(levelNode.Attributes["popu"].Value);
            stageData.hqMinLev = int.Parse(levelNode.Attributes["hqMinLev"].Value);
            stageData.cmdExp = int.Parse(levelNode.Attributes["cmdExp"].Value);
            _dic[level] = stageData;
        }
    }

    void LoadLevelAndResourceDic()
    {
        goldlevelAndResourceDataDic.Clear();
        ironlevelAndResourceDataDic.Clear();
        bosslevelAndResourceDataDic.Clear();
        headquarterlevelAndResourceDataDic.Clear();

        string text = Util.GetRecourceText("LevelAndResourceData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        // The four sections are read by position, not by name: the first fills the gold table, the
        // second iron, the third boss and the fourth headquarters. Reordering the file swaps the
        // tables, and fewer than four sections makes ChildNodes[i] null and throws.
        XmlNode root = xmlDoc.ChildNodes[0];

        //金矿
        foreach (XmlNode levelNode in root.ChildNodes[0].ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            LevelAndResource levelAndResourceData = new LevelAndResource();
            levelAndResourceData.secondPerGold = int.Parse(levelNode.Attributes["secondPerGold"].Value);
            levelAndResourceData.secondPerIron = int.Parse(levelNode.Attributes["secondPerIron"].Value);
            levelAndResourceData.capacityOfGold = int.Parse(levelNode.Attributes["capacityOfGold"].Value);
            levelAndResourceData.capacityOfIron = int.Parse(levelNode.Attributes["capacityOfIron"].Value);

            goldlevelAndResourceDataDic[level] = levelAndResourceData;
        }


        //铁矿
        foreach (XmlNode levelNode in root.ChildNodes[1].ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            LevelAndResource levelAndResourceData = new LevelAndResource();
            levelAndResourceData.secondPerGold = int.Parse(levelNode.Attributes["secondPerGold"].Value);
            levelAndResourceData.secondPerIron = int.Parse(levelNode.Attributes["secondPerIron"].Value);
            levelAndResourceData.capacityOfGold = int.Parse(levelNode.Attributes["capacityOfGold"].Value);
            levelAndResourceData.capacityOfIron = int.Parse(levelNode.Attributes["capacityOfIron"].Value);

            ironlevelAndResourceDataDic[level] = levelAndResourceData;
        }


        //BOSS
        foreach (XmlNode levelNode in root.ChildNodes[2].ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            LevelAndResource levelAndResourceData = new LevelAndResource();
            levelAndResourceData.secondPerGold = int.Parse(levelNode.Attributes["secondPerGold"].Value);
            levelAndResourceData.secondPerIron = int.Parse(levelNode.Attributes["secondPerIron"].Value);
            levelAndResourceData.capacityOfGold = int.Parse(levelNode.Attributes["capacityOfGold"].Value);
            levelAndResourceData.capacityOfIron = int.Parse(levelNode.Attributes["capacityOfIron"].Value);

            bosslevelAndResourceDataDic[level] = levelAndResourceData;
        }

        //总部
        foreach (XmlNode levelNode in root.ChildNodes[3].ChildNodes)
        {
            int level = int.Parse(levelNode.Attributes["level"].Value);
            LevelAndResource levelAndResourceData = new LevelAndResource();
            levelAndResourceData.secondPerGold = int.Parse(levelNode.Attributes["secondPerGold"].Value);
            levelAndResourceData.secondPerIron = int.Parse(levelNode.Attributes["secondPerIron"].Value);
            levelAndResourceData.capacityOfGold = int.Parse(levelNode.Attributes["capacityOfGold"].Value);
            levelAndResourceData.capacityOfIron = int.Parse(levelNode.Attributes["capacityOfIron"].Value);

            headquarterlevelAndResourceDataDic[level] = levelAndResourceData;
        }
    }

    /// <summary>
    /// Builds a new dictionary on every load instead of clearing the old one, so a list already
    /// handed out keeps its old contents.
    /// </summary>
    void LoadAchievementData()
    {
        AchievementDataDic = new Dictionary<string, List<AchievementObj>>();
        string text = Util.GetRecourceText("AchievementData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];

        foreach (XmlNode childrenNode in root.ChildNodes)
        {
            string id = childrenNode.Attributes["id"].Value;
            string type = childrenNode.Attributes["type"].Value;

            List<AchievementObj> achievementObjList = new List<AchievementObj>();

            foreach (XmlNode levelNode in childrenNode.ChildNodes)
            {
                string achievementId = levelNode.Attributes["id"].Value;
                int reward = int.Parse(levelNode.Attributes["reward"].Value);
                int rewardXP = int.Parse(levelNode.Attributes["rewardXP"].Value);
                int condition = int.Parse(levelNode.Attributes["condition"].Value);

                int condition2 = 0;
                // condition2 and displayCondition are optional; when absent they become 0 and an
                // empty string.
                if (levelNode.Attributes["condition2"] != null)
                {
                    condition2 = int.Parse(levelNode.Attributes["condition2"].Value);
                }
                
                string displayCondition = string.Empty;
                if (levelNode.Attributes["displayCondition"] != null)
                {
                    displayCondition = levelNode.Attributes["displayCondition"].Value;
                }
                achievementObjList.Add(new AchievementObj(id, achievementId, reward, rewardXP, condition, condition2, type, displayCondition));
            }
            // Dictionary.Add throws on a repeated group id, which aborts the rest of the load.
            AchievementDataDic.Add(id, achievementObjList);
        }
    }

    /// <summary>
    /// Keeps the rows in file order; each row carries an id, a min and max, two reward amounts and
    /// a medal.
    /// </summary>
    void LoadVSRatingData()
    {
        VSRatingDataList = new List<VSRating>();
        string text = Util.GetRecourceText("VSRatingData");
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];

        foreach (XmlNode vsRatingNode in root.ChildNodes)
        {
            int silver = int.Parse(vsRatingNode.Attributes["silver"].Value);
            int gold = int.Parse(vsRatingNode.Attributes["iron"].Value);
            string medal = vsRatingNode.Attributes["medal"].Value;
            string id = vsRatingNode.Attributes["id"].Value;
            int min = int.Parse(vsRatingNode.Attributes["min"].Value);
            int max = int.Parse(vsRatingNode.Attributes["max"].Value);
            VSRatingDataList.Add(new VSRating(id, min, max, silver, gold, medal));
        }

    }

    /// <summary>
    /// Like the headquarter getter, a missing level returns a fresh default object rather than
    /// null.
    /// </summary>
    public WorkshopStageData GetArmorWorkshopStageData(int _level)
    {
        WorkshopStageData ret = null;
        if (!armorWorkshopDataDic.TryGetValue(_level, out ret))
        {
            ret = new WorkshopStageData();
        }
        return ret;
    }

    public WorkshopStageData GetAirforceWorkshopStageData(int _level)
    {
        WorkshopStageData ret = null;
        if (!airforceWorkshopDataDic.TryGetValue(_level, out ret))
        {
            ret = new WorkshopStageData();
        }
        return ret;
    }

    /// <summary>
    /// 获取工厂的属性，仅供考虑工厂的等级上限
    /// </summary>
    /// <param name="_workshopType"></param>
    /// <param name="_level"></param>
    /// <returns></returns>
    public WorkshopStageData GetWorkshopStageData(WorkshopType _workshopType, int _level)
    {
        // The headquarter branch compiles only because HeadquarterStageData is assignable to
        // WorkshopStageData. Any type not handled here, such as None, returns null.
        WorkshopStageData ret = null;
        switch(_workshopType)
        {
            case WorkshopType.Headquarter:
                ret = GetHeadquarterStageData(_level);
                break;
            case WorkshopType.Armor:
                ret = GetArmorWorkshopStageData(_level);
                break;
            case WorkshopType.Airforce:
                ret = GetAirforceWorkshopStageData(_level);
                break;
        }
        return ret;
    }

    /// <summary>
    /// Each city type reads one section: Enemy uses the first, IronMine the second, Boss the third
    /// and Home the fourth. Any other type, or a level that is absent, returns null.
    /// </summary>
    public LevelAndResource GetLevelAndResourceStageData(CityType type, int level)
    {
        LevelAndResource ret = null;
        if (type == CityType.Enemy)
        {
            goldlevelAndResourceDataDic.TryGetValue(level, out ret);
        }
        if (type == CityType.IronMine)
        {
            ironlevelAndResourceDataDic.TryGetValue(level, out ret);
        }
        if (type == CityType.Boss)
        {
            bosslevelAndResourceDataDic.TryGetValue(level, out ret);
        }
        if (type == CityType.Home)
        {
            headquarterlevelAndResourceDataDic.TryGetValue(level, out ret);
        }
        return ret;
    }

    public AchievementObj GetAchievementObject(string achievementId)
    {
        // Achievement ids run in groups of three, with ids 3i-2 to 3i belonging to group i. The
        // loop finds i, and j becomes the 1-based position inside that group.
        var i = 1;
        var num = int.Parse(achievementId);
        for (; i <= 12; i++)
        {
            if(num >= (3*i-2) && num <= 3 * i)
            {
                break;
            }
        }
        // For example, id "8" matches i=3 (7..9) and j=8-9+3=2, which reads
        // AchievementDataDic["3"][1]. An id above 36 leaves i at 13 after the loop, so the lookup
        // uses key "13".
        var j = num - 3 * i + 3;
        return AchievementDataDic[i.ToString()][j - 1];
    }

    /// <summary>
    /// Builds a flat list of rules, each tying a workshop type and workshop level to the highest
    /// level one unit may reach.
    /// </summary>
    private void LoadUnitLevelLimitCond()
    {
        unitLevelLimitCond.Clear();
        string fileName = "UnitLevelLimitCond";
        string text = Util.GetRecourceText(fileName);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(text);
        XmlNode root = xmlDoc.ChildNodes[0];
        foreach (XmlNode workshopNode in root.ChildNodes)
        {
            WorkshopType workshopType = WorkshopType.None;
            // Only three id strings are recognised; any other id keeps WorkshopType.None for all
            // of its rows.
            switch (workshopNode.Attributes["id"].Value)
            {
                case "headquarter":
                    workshopType = WorkshopType.Headquarter;
                    break;
                case "armorWorkshop":
                    workshopType = WorkshopType.Armor;
                    break;
                case "airforceWorkshop":
                    workshopType = WorkshopType.Airforce;
                    break;
            }

            // Each level node lists unit children. Each child adds one rule pairing that unit's
            // max level with this workshop level.
            foreach (XmlNode levelNode in workshopNode.ChildNodes)
            {
                int workshopLevel = int.Parse(levelNode.Attributes["level"].Value);
                foreach (XmlNode childrenNode in levelNode.ChildNodes)
                {
                    string unitShortCode = childrenNode.Attributes["code"].Value;
                    int unitMaxLevel = int.Parse(childrenNode.Attributes["level"].Value);
                    UnitLevelLimitCond limitCond = new UnitLevelLimitCond();
                    limitCond.unitShortCode = unitShortCode;
                    limitCond.unitMaxLevel = unitMaxLevel;
                    limitCond.workshopLevel = workshopLevel;
                    limitCond.workshopType = workshopType;
                    unitLevelLimitCond.Add(limitCond);
                }
            }

        }

        //sort according to unit Key.
        unitLevelLimitCond.Sort(UnitLevelLimitCondComp);
    }


    /// <summary>
    /// Comparator for UnitLevelLimitCond to sort list
    /// </summary>
    /// <param name="_u1"></param>
    /// <param name="_u2"></param>
    /// <returns></returns>
    int UnitLevelLimitCondComp(UnitLevelLimitCond _u1, UnitLevelLimitCond _u2)
    {
        // Orders by short code first, so all rules for one unit sit together in ascending max
        // level. Ties on max level are broken by the lower workshop level.
        int ret = _u1.unitShortCode.CompareTo(_u2.unitShortCode);
        if (ret == 0)
        {
            ret = _u1.unitMaxLevel - _u2.unitMaxLevel;
            if (ret == 0)
            {
                ret = _u1.workshopLevel - _u2.workshopLevel;
            }
        }
        return ret;
    }

    /// <summary>
    /// Get unit level limit cond
    /// </summary>
    /// <param name="_unitCode"></param>
    /// <param name="_unitLevel">current unit level, return the match cond with lowest unit level and min workshop level</param>
    /// <returns></returns>
    public UnitLevelLimitCond GetUnitLevelLimitCond(string _unitCode, int _unitLevel)
    {
        UnitLevelLimitCond ret = null;
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);
        // Because of the sort, the first match is the rule with the smallest max level that still
        // reaches _unitLevel. For example, with rules max 5 at workshop 1 and max 10 at workshop
        // 3, a unit at level 6 gets the max 10 rule.
        foreach (var cond in unitLevelLimitCond)
        {
            if (cond.unitShortCode == shortCode && cond.unitMaxLevel >= _unitLevel)
            {
                ret = cond;
                break;
            }
        }
        // When no rule reaches the level, the result has max level 0 and a workshop level of
        // 999999, so no real workshop level meets it.
        if(ret == null)
        {
            ret = new UnitLevelLimitCond();
            ret.unitShortCode = _unitCode;
            ret.unitMaxLevel = 0;
            ret.workshopLevel = 999999;
        }
        return ret;
    }

    /// <summary>
    /// 获得某工厂某级别解锁的兵种
    /// </summary>
    /// <param name="_workshopType"></param>
    /// <param name="_workShopLev"></param>
    /// <returns></returns>
    public List<UnitLevelLimitCond> GetUnitLevelLimitCondList(WorkshopType _workshopType, int _workShopLev)
    {
        // Exact match on both type and level: the units whose limits are defined at this workshop
        // level.
        List<UnitLevelLimitCond> ret = new List<UnitLevelLimitCond>();
        foreach (var cond in unitLevelLimitCond)
        {
            if(cond.workshopType == _workshopType && cond.workshopLevel == _workShopLev)
            {
                ret.Add(cond);
            }
        }
        return ret;
    }
    /// <summary>
    /// 获得工厂升级后能够解锁的兵种
    /// </summary>
    /// <param name="_workshopType"></param>
    /// <param name="_workShopLev"></param>
    /// <returns></returns>
    public List<UnitLevelLimitCond> GetUpdateUnitLevelLimitCondList(WorkshopType _workshopType, int _workShopLev)
    {
        // First collects the rules defined at the workshop level just below the given one.
        List<UnitLevelLimitCond> ret = new List<UnitLevelLimitCond>();
        foreach (var cond in unitLevelLimitCond)
        {
            if (cond.workshopType == _workshopType && cond.workshopLevel == _workShopLev-1)
            {
                ret.Add(cond);
            }
        }


        // Keeps rules at the given level whose max level is non-zero and for which List.Contains,
        // comparing with Equals, finds no equal entry in the previous level's list.
        List<UnitLevelLimitCond> newCondList = new List<UnitLevelLimitCond>();
        foreach (var cond in unitLevelLimitCond)
        {
            if (cond.workshopType == _workshopType 
                && cond.workshopLevel == _workShopLev
                && cond.unitMaxLevel !=0
                && !ret.Contains(cond))
            {
                newCondList.Add(cond);
            }
        }
        return newCondList;
    }

    /// <summary>
    /// Reads a JSON object from short code to sort index and fills both the lookup table and the
    /// list of short codes.
    /// </summary>
    void LoadUnitSortIndex()
    {
        unitSortIndex.Clear();
        unitShortCodeList.Clear();
        string jsonText = Util.GetRecourceText("UnitSortIndex");
        Hashtable ht = MiniJsonExtensions.hashtableFromJson(jsonText);

        foreach (DictionaryEntry de in ht)
        {
            unitSortIndex[de.Key.ToString()] = int.Parse(de.Value.ToString());
            unitShortCodeList.Add(de.Key.ToString());
        }
        // Sorting must come after the loop, because ComparerUnitCode reads unitSortIndex through
        // GetSortIndex.
        unitShortCodeList.Sort(ComparerUnitCode);

    }

    /// <summary>
    /// Linear scan of the sorted list. The result is a position, not the configured sort index, and
    /// it is int.MaxValue when the unit is absent.
    /// </summary>
    public int GetUnitIndex(string _unitCode)
    {
        string shortCode = DataUtil.GetUnitShortCode(_unitCode);

        for (int i = 0; i < unitShortCodeList.Count;i++ )
        {
            if(unitShortCodeList[i] == shortCode)
            {
                return i;
            }
        }
        return int.MaxValue;
    }

    /// <summary>
    /// Prefixes the country's head code onto every short code, keeping sort order, to form full
    /// unit codes.
    /// </summary>
    public List<string> GetCodeList(Country _country)
    {
        string headCode = DataUtil.GetCountryHeadCode(_country);
        List<string> ret = new List<string>();
        foreach (string shortCode in unitShortCodeList)
        {
            ret.Add(headCode+ shortCode);
        }
        return ret;
    }

    /// <summary>
    /// Returns the manager's own list, not a copy, so a caller that changes it changes the order
    /// GetUnitIndex and GetCodeList use.
    /// </summary>
    public List<string> GetAllUnitShortCode()
    {
        return unitShortCodeList;
    }



    /// <summary>
    /// 获取兵种显示顺序
    /// </summary>
    /// <param name="_unitCodeOrShortCode"></param>
    /// <returns></returns>
    public int GetSortIndex(string _unitCodeOrShortCode)
    {
        string shortCode = DataUtil.GetUnitShortCode(_unitCodeOrShortCode);
        int ret = 0;
        // Units without an entry get 9999, which places them after units with smaller configured
        // indices.
        if (!unitSortIndex.TryGetValue(shortCode, out ret))
        {
            ret = 9999;
        }
        return ret;
    }




    /// <summary>
    /// Returns a negative value when _c1 sorts first; for example, indices 3 and 7 give -4.
    /// </summary>
    public int ComparerUnitCode(string _c1, string _c2)
    {
        int _c1Index = GetSortIndex(_c1);
        int _c2Index = GetSortIndex(_c2);

        return _c1Index - _c2Index;
    }

}




//爆炸弹类，各国共用
public class Bomb : MonoBehaviour {
      //设置炸弹下落速度
    private Transform _transform;

    /// <summary>
    /// Vertical fall speed in world units per second, applied as negative y in Init.
    /// </summary>
    public const int bombDropSpeed = 100;
    /// <summary>
    /// The bomb drifts sideways at half of its owner's speed.
    /// </summary>
    public const float horiSpeedRatio = 0.5f;
    
    /// <summary>
    /// Only the y component is used: the bomb explodes once it drops below this height.
    /// </summary>
    private Vector3 tarPoint;
    /// <summary>
    /// Stays false until Init, so a bomb that has not been initialised does not move in Update.
    /// </summary>
    private bool isMoving;
    /// <summary>
    /// Set once in Explode so that Update cannot trigger a second explosion in the same life.
    /// </summary>
    private bool isExploded;
    private Vector3 speedVec;

    /// <summary>
    /// Team flag and attack data are read from this unit once in Init, so later changes on the
    /// owner do not affect a bomb already falling.
    /// </summary>
    private BasicUnit onwerUnit;
    private AttackerInfo2D attackInfo;

    /// <summary>
    /// Selects the opposite team's pool when dealing damage.
    /// </summary>
    private bool isA;

    /// <summary>
    /// Caches the Transform so that Update and Explode do not fetch it on every call.
    /// </summary>
    void Awake()
    {
        _transform = transform;
    }

    
    /// <summary>
    /// Resets the motion flags on each call, which lets a pooled bomb be reused. Directions other
    /// than LEFT and RIGHT leave horizontal speed at zero.
    /// </summary>
    public void Init(Vector3 _tarPoint, UnitDirection _dir, BasicUnit _ownerUnit)
    {
        isMoving = true;
        isExploded = false;
        tarPoint = _tarPoint;

        //设置下落速度
        speedVec = Vector3.zero;
        // Fixed fall of bombDropSpeed per second; horizontal motion is added below from the
        // owner's speed.
        speedVec.y = -bombDropSpeed;


        //A队从左往右进攻，B队相反
        if (_dir == UnitDirection.LEFT)
        {
            // For example, an owner with Speed 40 facing LEFT gives x = -20, so the bomb keeps
            // drifting with its carrier.
            speedVec.x = -_ownerUnit.Speed * horiSpeedRatio;
        }
        else if (_dir == UnitDirection.RIGHT)
        {
            speedVec.x = _ownerUnit.Speed * horiSpeedRatio;
        }

        // Captured here because Explode needs the team and attack data after the owner may already
        // have moved on.
        onwerUnit = _ownerUnit;
        isA = onwerUnit.IsA;
        attackInfo = onwerUnit.AttackerInfo;
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    private void Explode()
    {       
        // Flags are set first, so Update stops moving this object before it is returned to the
        // pool.
        isMoving = false;
        isExploded = true;

        //爆炸
        ExplosionManager.instance.MakeExpEffect(ExplosionType.BZD, _transform.position, Quaternion.identity, 1.0f);

        //造成伤害
        Dictionary<string, BasicUnit> objectPool = (isA) ? UnitManager2D.Instance.ObjectPoolB : UnitManager2D.Instance.ObjectPoolA;
        // The position is read once, so every target is measured from the same point.
        Vector3 bombPos = _transform.position;
        // Squared range is compared against squared distances, which avoids a square root for each
        // unit.
        float sqrRange = attackInfo.GetSqrHitRange();
        foreach(var unit in objectPool.Values)
        {
            // Unity's overloaded equality also reports destroyed units as null, so entries removed
            // from the scene are skipped.
            if (unit == null)
            {
                continue;
            }
            // The comparison is strict, so a unit exactly at the edge of the range takes no
            // damage; every unit inside takes the full attack.
            float distSqr = (unit.transform.position - bombPos).sqrMagnitude;
            if(distSqr < sqrRange)
            {
                unit.BeAttack(attackInfo);
            }
        }

 
        // Returns the bomb to the object pool instead of destroying it; Init must be called again
        // before reuse.
        ObjectPoolManager.destroyPooled(gameObject);
    }


	/// <summary>
	/// Moves by speed times frame time, then checks the height, so the explosion happens on the
	/// first frame the bomb ends below the target height.
	/// </summary>
	void Update () {
        if(!isMoving)
        {
            return;
        }
        // Transform.Translate with no space argument moves in the object's local axes.
        _transform.Translate(speedVec*Time.deltaTime);
        if(!isExploded)
        {
            // Only the height is tested, so horizontal drift never prevents or delays the
            // explosion.
            if(_transform.position.y  < tarPoint.y)
            {
                Explode();
            }
        }
	}
}
