/*
 * Reads mission and per-unit rewards from XML text resources. The lazy singleton loads both
 * per-unit tables (gold and iron) on first access. GetMissionReward parses the mission table on
 * every call, picks a node by city type and mission level, and adds the values to the caller's
 * totals. The unit lookups return the reward for a unit code at a given level, or 0 for an unknown
 * code.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml;

public class MissionReward
{
    // Instantiating the singleton
    private static MissionReward _inst;

    /// <summary>
    /// Static tables keyed by unit code, where entry i holds the reward for level i + 1; they are
    /// filled when instance is first read.
    /// </summary>
    private static Dictionary<string, int[]> unitReward_gold = new Dictionary<string, int[]>();

    private static Dictionary<string, int[]> unitReward_iron = new Dictionary<string, int[]>();

    public MissionReward()
    {

    }

    public static MissionReward instance
    {
        get
        {
            // First access creates the instance and loads both unit tables.
            if (_inst == null)
            {
                _inst = new MissionReward();
                GetUnitRewardData();
            }

            return _inst;
        }
    }

    /// <summary>
    /// Adds this mission's exp, gold and iron to the ref arguments instead of overwriting them, so
    /// callers zero them first.
    /// </summary>
    public void GetMissionReward(string missionId, ref int exp, ref int gold, ref int iron)
    {
        int level = 1;
        // No mission id means level 1.
        if (!string.IsNullOrEmpty(missionId))
        {
            level = MonoSingleton<CityManager>.inst.CityDataDic[missionId].lv;
        }

        CityType cityType = MonoSingleton<CityManager>.inst.CurrentCityType(missionId);

        string text = Util.GetRecourceText("MissionRewardData");
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external entities or DTDs.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);

        XmlNode rootNode = xmlDoc.ChildNodes[0];
        XmlNode currentMissionTypeNode = null;
        // The reward node under the root is chosen by city type: the first child for Enemy and
        // SuperBoss, the second for IronMine, the third for Boss.
        if (cityType == CityType.Enemy || cityType == CityType.SuperBoss)
        {
            currentMissionTypeNode = rootNode.ChildNodes[0];
        }
        else if (cityType == CityType.IronMine)
        {
            currentMissionTypeNode = rootNode.ChildNodes[1];
        }
        else if (cityType == CityType.Boss)
        {
            currentMissionTypeNode = rootNode.ChildNodes[2];
        }

        XmlNodeList missionLevels = currentMissionTypeNode.ChildNodes;
        MyDebug.Debug.Log(missionLevels.Count);
        // Mission level 1 reads the first child, and level n reads the n-th.
        XmlNode currentMission = missionLevels[level - 1];

        exp = exp + int.Parse(currentMission.Attributes["exp"].Value);
        int addGold = int.Parse(currentMission.Attributes["gold"].Value);
        int addIron = int.Parse(currentMission.Attributes["iron"].Value);

        // SuperBoss uses the Enemy table but gets 1.5 times the gold and iron, truncated: 101
        // becomes 151.
        if (cityType == CityType.SuperBoss)
        {
            addGold = (int)(addGold * 1.5f);
            addIron = (int)(addIron * 1.5f);
        }

        gold = gold + addGold;
        iron = iron + addIron;
    }

    private static void GetUnitRewardData()
    {
        GetUnitRewardData("UnitReward_GoldData", unitReward_gold);
        GetUnitRewardData("UnitReward_IronData", unitReward_iron);
    }

    private static void GetUnitRewardData(string _fileName, Dictionary<string, int[]> unitRewardDic)
    {
        // Cleared before loading so a reload does not meet keys left from before; a unitCode
        // repeated within one file still makes Add throw.
        unitRewardDic.Clear();

        string text = Util.GetRecourceText(_fileName);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(text);

        XmlNode rootNode = xmlDoc.ChildNodes[0];
        for (int i = 0; i < rootNode.ChildNodes.Count; i++)
        {
            XmlNode unitNode = rootNode.ChildNodes[i];
            string unitCode = unitNode.Attributes["unitCode"].Value;

            // The integer text of each child element is one level's reward, in document order.
            int[] rewards = new int[unitNode.ChildNodes.Count];
            for(int j = 0; j < unitNode.ChildNodes.Count; j++)
            {
                int reward = int.Parse(unitNode.ChildNodes[j].InnerText);
                rewards[j] = reward;
            }
            unitRewardDic.Add(unitCode, rewards);
        }
    }

    /// <summary>
    /// Returns 0 for an unknown unit code; level 1 maps to index 0.
    /// </summary>
    public int GetUnitReward_gold(string unitCode, int level)
    {
        if (unitReward_gold.ContainsKey(unitCode))
        {
            return unitReward_gold[unitCode][level - 1];
        }
        return 0;
    }

    public int GetUnitReward_iron(string unitCode, int level)
    {
        if (unitReward_iron.ContainsKey(unitCode))
        {
            return unitReward_iron[unitCode][level - 1];
        }
        return 0;
    }
}
