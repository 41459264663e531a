/*
 * What the menus show of a unit besides its numbers: its icon sprite, the icon of each stat row,
 * the language key naming how it attacks, and which stat rows belong to it. Every unit shows its
 * cost and population; air units their strike, air healers their healing; ground units hit
 * points, attack, range, area, speed, attack style, critical and dodge.
 */
using System.Collections.Generic;

public class GUIDataManager
{
    private static GUIDataManager _inst = null;
    public static GUIDataManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new GUIDataManager();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Unit sprites are named by the full unit code, other icons by their own code.
    /// </summary>
    public string GetUnitIcon(string _unitCode)
    {
        return _unitCode;
    }

    public string GetUnitAttrIconName(UnitDisplayAttr _attr)
    {
        return "Attr" + _attr;
    }

    public string GetUnitAttStyle(string _unitCode)
    {
        return DataUtil.GetUnitShortCode(_unitCode) + "AttSty";
    }

    /// <summary>
    /// In the enum's order, which the stat list relies on to put a gap before Atk.
    /// </summary>
    public List<UnitDisplayAttr> GetUnitDisplayAttr(string _unitCode)
    {
        List<UnitDisplayAttr> list = new List<UnitDisplayAttr>();
        list.Add(UnitDisplayAttr.Cost);
        list.Add(UnitDisplayAttr.Pupo);
        if (BasicAttrManager.instance.GetUnitCategory(_unitCode) == ArmyCategory.AIRFORCE)
        {
            list.Add(UnitDisplayAttr.Dmg);
            list.Add(UnitDisplayAttr.DmgArea);
            if (DataUtil.IsMedicAirforce(_unitCode))
            {
                list.Add(UnitDisplayAttr.MdcSpd);
            }
        }
        else
        {
            list.Add(UnitDisplayAttr.Hp);
            list.Add(UnitDisplayAttr.Atk);
            list.Add(UnitDisplayAttr.AtkRng);
            list.Add(UnitDisplayAttr.DmgArea);
            list.Add(UnitDisplayAttr.MovSpd);
            list.Add(UnitDisplayAttr.AttSty);
            list.Add(UnitDisplayAttr.Cri);
            list.Add(UnitDisplayAttr.Avoid);
        }
        list.Sort();
        return list;
    }
}
