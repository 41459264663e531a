/*
 * Settings of the computer opponent by commander level (table RobotCmdData: the row with the
 * highest level not above the one asked for) and the names a robot player may show (table
 * RobotNameData, one name a line).
 * <root><level level="1" time="20" supportTime="40" amount="3" unitLevel="1" avoidSupportProb="30"/></root>
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class RobotDataManager
{
    private static RobotDataManager _inst;
    public static RobotDataManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new RobotDataManager();
            }
            return _inst;
        }
    }

    private SortedDictionary<int, RCBasicData> cmdData = new SortedDictionary<int, RCBasicData>();
    private List<string> names = new List<string>();

    private RobotDataManager()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Util.GetRecourceText("RobotCmdData"));
        foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
        {
            RCBasicData data = new RCBasicData();
            data.time = int.Parse(node.Attributes["time"].Value);
            data.supportTime = int.Parse(node.Attributes["supportTime"].Value);
            data.amount = int.Parse(node.Attributes["amount"].Value);
            data.unitLevel = int.Parse(node.Attributes["unitLevel"].Value);
            data.avoidSupportProb = int.Parse(node.Attributes["avoidSupportProb"].Value);
            cmdData[int.Parse(node.Attributes["level"].Value)] = data;
        }

        foreach (string line in Util.GetRecourceText("RobotNameData").Split('\n'))
        {
            string name = line.Trim();
            if (name.Length > 0)
            {
                names.Add(name);
            }
        }
    }

    public RCBasicData GetRCBasicData(int _cmdLevel)
    {
        RCBasicData found = null;
        foreach (KeyValuePair<int, RCBasicData> kv in cmdData)
        {
            if (kv.Key > _cmdLevel && found != null)
            {
                break;
            }
            found = kv.Value;
        }
        return found;
    }

    public string GetRandomName()
    {
        return names.Count > 0 ? names[Random.Range(0, names.Count)] : string.Empty;
    }
}
