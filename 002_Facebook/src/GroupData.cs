/*
 * Which units come onto the field as squads (table GroupData). A squad row names the unit code it
 * is for, its members and the vertical distance between them; extra rows under it add one more
 * member from a unit level on. Codes in the table have no country letter; the country letter of
 * the unit asked for (or of its side, for extras) is put in front.
 * <root><group code="E1" separateDis="30" members="E1,E1,E1"><extra code="E5" level="5"/></group></root>
 */
using System.Collections.Generic;
using System.Xml;

public class GroupData
{
    private static GroupData _intance;
    public static GroupData Intance
    {
        get
        {
            if (_intance == null)
            {
                _intance = new GroupData();
            }
            return _intance;
        }
    }

    private class Extra
    {
        public string code;
        public int level;
    }

    // short code -> squad
    private Dictionary<string, GroupDataInfo> groups = new Dictionary<string, GroupDataInfo>();
    private Dictionary<string, List<Extra>> extras = new Dictionary<string, List<Extra>>();

    private GroupData()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Util.GetRecourceText("GroupData"));
        XmlNode root = doc.ChildNodes[0];
        foreach (XmlNode node in root.ChildNodes)
        {
            string code = node.Attributes["code"].Value;
            GroupDataInfo info = new GroupDataInfo();
            info.members = node.Attributes["members"].Value.Split(',');
            info.number = info.members.Length;
            info.separateDis = int.Parse(node.Attributes["separateDis"].Value);
            groups[code] = info;

            List<Extra> list = new List<Extra>();
            foreach (XmlNode extraNode in node.ChildNodes)
            {
                Extra e = new Extra();
                e.code = extraNode.Attributes["code"].Value;
                e.level = int.Parse(extraNode.Attributes["level"].Value);
                list.Add(e);
            }
            extras[code] = list;
        }
    }

    /// <summary>The squad of a full unit code, with full member codes; null when it comes alone.</summary>
    public GroupDataInfo GetGroupDataInfo(string _unitCode)
    {
        GroupDataInfo info;
        if (!groups.TryGetValue(DataUtil.GetUnitShortCode(_unitCode), out info))
        {
            return null;
        }
        string head = _unitCode.Substring(0, _unitCode.Length - 2);
        GroupDataInfo full = new GroupDataInfo();
        full.number = info.number;
        full.separateDis = info.separateDis;
        full.members = new string[info.members.Length];
        for (int i = 0; i < info.members.Length; i++)
        {
            full.members[i] = head + info.members[i];
        }
        return full;
    }

    public List<string> GetExtraUnit(string _unitCode, bool _isA, int _unitLevel)
    {
        List<string> result = new List<string>();
        List<Extra> list;
        if (!extras.TryGetValue(DataUtil.GetUnitShortCode(_unitCode), out list))
        {
            return result;
        }
        Country country = _isA ? GlobalStateKeeper.Instance.PlayerCountry : GlobalStateKeeper.Instance.OppositeCountry;
        string head = DataUtil.GetCountryHeadCode(country);
        foreach (Extra e in list)
        {
            if (_unitLevel >= e.level)
            {
                result.Add(head + e.code);
            }
        }
        return result;
    }
}
