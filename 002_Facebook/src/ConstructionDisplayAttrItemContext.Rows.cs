/*
 * Fills a reusable collection of row contexts with a building's attributes: name, icon, current
 * value and the gain from the next level. UpdateDisplayAttr picks rows by workshop type and builds
 * four parallel string lists. It then writes them into the collection through FindOrCreateItem,
 * and hides rows past the new count instead of removing them. AdaptResourceProduction turns
 * seconds-per-unit figures into hourly amounts.
 */
using System.Collections.Generic;
using UnityEngine;
using EZData;

public partial class ConstructionDisplayAttrItemContext : Context
{
    /// <summary>
    /// Returns the row at _idx, or appends a new row when the collection has no item there; callers
    /// walk indexes upward from 0, so each append lands exactly at _idx.
    /// </summary>
    public static ConstructionDisplayAttrItemContext FindOrCreateItem(Collection<ConstructionDisplayAttrItemContext> _displayAttr,
                                                                      int _idx)
    {
        ConstructionDisplayAttrItemContext itemContext = null;
        if (_displayAttr.Count > _idx)
        {
            itemContext = _displayAttr.GetItem(_idx);
        }
        else
        {
            itemContext = new ConstructionDisplayAttrItemContext();
            _displayAttr.Add(itemContext);
        }

        return itemContext;
    }

    /// <summary>
    /// _cityType and _cityName are read only in the final branch; passing _append as false blanks
    /// every gain column, so only current values show.
    /// </summary>
    public static void UpdateDisplayAttr(Collection<ConstructionDisplayAttrItemContext> _displayAttr,
                                         WorkshopType _wsType, CityType _cityType,
                                         string _cityName, bool _append = true)
    {
        // The four lists are parallel: entry i of each forms one row, so every branch must add to
        // all four in step.
        List<string> attrNames = new List<string>();  
        List<string> iconNames = new List<string>();
        List<string> oldValues = new List<string>();  
        List<string> addValues = new List<string>();  

        if (_wsType == WorkshopType.Headquarter)
        {
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Soldier Capacity")); 
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Gold Storage"));     
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Iron Storage"));     
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Gold per hour"));    
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Iron per hour"));    

            iconNames.Add(GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.Pupo));
            iconNames.Add("Gold");
            iconNames.Add("Iron");
            iconNames.Add("Gold");
            iconNames.Add("Iron");

            int curLevel = Headquarter.Inst.Level; 
            // The level never goes past 11; at that level next equals current, every difference
            // comes out 0 and the gain column shows blank.
            int nextLevel = curLevel < 11 ? curLevel + 1 : curLevel;
            HeadquarterStageData curHqsd = BasicAttrManager.instance.GetHeadquarterStageData(curLevel);
            HeadquarterStageData nextHqsd = BasicAttrManager.instance.GetHeadquarterStageData(nextLevel);

            LevelAndResource curLr = BasicAttrManager.instance.
                GetLevelAndResourceStageData(CityType.Home, curLevel);
            LevelAndResource nxtLr = BasicAttrManager.instance.
                GetLevelAndResourceStageData(CityType.Home, nextLevel);

            oldValues.Add("" + curHqsd.popu);   
            oldValues.Add("" + curHqsd.goldCapacity);   
            oldValues.Add("" + curHqsd.ironCapacity);   
            oldValues.Add("" + AdaptResourceProduction(curLr.secondPerGold));   
            oldValues.Add("" + AdaptResourceProduction(curLr.secondPerIron));   

            addValues.Add("" + (nextHqsd.popu - curHqsd.popu));   
            addValues.Add("" + (nextHqsd.goldCapacity - curHqsd.goldCapacity));   
            addValues.Add("" + (nextHqsd.ironCapacity - curHqsd.ironCapacity)); 
            // Production gains compare rounded hourly figures, e.g. 7 then 5 seconds per gold give
            // 514 and 720, shown as +206.
            addValues.Add("" + (AdaptResourceProduction(nxtLr.secondPerGold) - AdaptResourceProduction(curLr.secondPerGold))); 
            addValues.Add("" + (AdaptResourceProduction(nxtLr.secondPerIron) - AdaptResourceProduction(curLr.secondPerIron))); 
        }
        else if(_wsType == WorkshopType.Armor || _wsType == WorkshopType.Airforce)
        {
            int curLevel = Workshop.GetCurLevel(_wsType); 
            int maxLevel = Workshop.GetMaxLevel(_wsType); 
            int nextLevel = curLevel < maxLevel ? curLevel + 1 : curLevel;
            WorkshopStageData curWsd = BasicAttrManager.instance.
                GetWorkshopStageData(_wsType, curLevel);
            WorkshopStageData nextWsd = BasicAttrManager.instance.
                GetWorkshopStageData(_wsType, nextLevel);

            // The text key is built from the enum name, e.g. Armor gives "Armor Capacity".
            attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText(_wsType + " Capacity")); 
            iconNames.Add(GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.Pupo));
            oldValues.Add("" + curWsd.popu);   

            // Equal capacity adds an empty gain so the row shows no increase, which also covers
            // the max level where next equals current.
            if (curWsd.popu == nextWsd.popu)
                addValues.Add("");
            else
                addValues.Add("" + (nextWsd.popu - curWsd.popu));   
        }
        else
        {
            // For any other type, the stage data is looked up at the level stored for this city,
            // and its values fill the current column with no gains.
            int nextLevel = MonoSingleton<CityManager>.inst.CityDataDic[_cityName].lv;
            LevelAndResource nxtLr = BasicAttrManager.instance.GetLevelAndResourceStageData(_cityType,
                    nextLevel);

            // With no stage data no rows are added, so every existing row is hidden below.
            if (nxtLr != null)
            {
                // Gold rows appear only when the level has gold capacity; the iron check below is
                // independent, so a city can show gold, iron, both or neither.
                if(nxtLr.capacityOfGold != 0)
                {
                    attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Gold Storage"));     
                    attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Gold per hour"));    
                    iconNames.Add("Gold");
                    iconNames.Add("Gold");
                    oldValues.Add("" + nxtLr.capacityOfGold);   
                    oldValues.Add("" + AdaptResourceProduction(nxtLr.secondPerGold));   
                    addValues.Add("");
                    addValues.Add("");
                }

                if(nxtLr.capacityOfIron != 0)
                {
                    attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Iron Storage"));     
                    attrNames.Add(MonoSingleton<LanguageManager>.inst.GetText("Iron per hour"));    
                    iconNames.Add("Iron");
                    iconNames.Add("Iron");
                    oldValues.Add("" + nxtLr.capacityOfIron);   
                    oldValues.Add("" + AdaptResourceProduction(nxtLr.secondPerIron));   
                    addValues.Add("");
                    addValues.Add("");
                }
            }
        }

        int i = 0;
        if (attrNames != null)
        {
            for (; i < attrNames.Count; ++i)
            {
                ConstructionDisplayAttrItemContext itemContext = FindOrCreateItem(_displayAttr, i);
                itemContext.AttrName = attrNames[i];              
                itemContext.IconName = iconNames[i]; 
                itemContext.AttrVal = oldValues[i]; 
                if (_append)
                {
                    // A gain of "0" or empty shows nothing; any other text is prefixed, so 150
                    // becomes "+150".
                    if (addValues[i] == "0" || addValues[i] == "")
                        itemContext.AttrAddVal = "";              
                    else
                        itemContext.AttrAddVal = "+" + addValues[i];              
                }
                else
                    itemContext.AttrAddVal = "";              

                itemContext.Active = true;
            }
        }

        // i now equals the number of rows just written; every leftover row from an earlier, longer
        // fill is switched off.
        for(; i < _displayAttr.Count; ++i)
        {
            ConstructionDisplayAttrItemContext itemContext = _displayAttr.GetItem(i);
            itemContext.Active = false;
        }

        _displayAttr.Reposition();
    }

    private static int AdaptResourceProduction(int _v)
    {
        // Zero seconds per unit yields 0 instead of dividing by zero.
        if (_v == 0)
            return 0;

        // Units per hour is 3600 divided by seconds per unit, rounded: 7 seconds gives 514.29, so
        // 514.
        return Mathf.RoundToInt(3600.0f / _v);
    }
}
