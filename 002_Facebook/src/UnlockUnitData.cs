/*
 * Which units a computer opponent has, by commander level (table UnlockUnitData): each row opens
 * its units from its level on, so a robot has the units of every row up to its level. Codes have
 * no country letter.
 * <root><level level="1" units="E1,E2,F1"/><level level="5" units="T1"/></root>
 */
using System.Collections.Generic;
using System.Xml;

public class UnlockUnitData
{
    private static UnlockUnitData _instance;
    public static UnlockUnitData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnlockUnitData();
            }
            return _instance;
        }
    }

    private List<KeyValuePair<int, string[]>> rows = new List<KeyValuePair<int, string[]>>();

    private UnlockUnitData()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Util.GetRecourceText("UnlockUnitData"));
        foreach (XmlNode node in doc.ChildNodes[0].ChildNodes)
        {
            int level = int.Parse(node.Attributes["level"].Value);
            rows.Add(new KeyValuePair<int, string[]>(level, node.Attributes["units"].Value.Split(',')));
        }
    }

    public List<string> GetTotalUnlockRobot(int _cmdLevel)
    {
        List<string> units = new List<string>();
        foreach (KeyValuePair<int, string[]> row in rows)
        {
            if (row.Key > _cmdLevel)
            {
                continue;
            }
            foreach (string code in row.Value)
            {
                if (!units.Contains(code))
                {
                    units.Add(code);
                }
            }
        }
        return units;
    }
}
