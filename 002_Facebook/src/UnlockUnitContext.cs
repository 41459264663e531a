/*
 * Builds a row of unlock icons that reuses its items, describing what a change in workshop levels
 * opened up. WorkshopFromTo collects entries in order: higher caps on the other workshops granted
 * by a headquarter rise, newly opened units, then raised level caps of already open units for each
 * workshop whose level changed. It then writes them into the collection through FindOrCreateItem,
 * hides leftover items and repositions the collection.
 */
using EZData;
using UnityEngine;
using System.Collections.Generic;

public class UnlockUnitContext : Context
{
    private readonly EZData.Property<System.String> _privateLevelTxtProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> LevelTxtProperty
    {
        get { return _privateLevelTxtProperty; }
    }

    public System.String LevelTxt
    {
        get
        {
            return LevelTxtProperty.GetValue();
        }
        set
        {
            LevelTxtProperty.SetValue(value);
        }
    }
    private readonly EZData.Property<System.String> _privateIconNameProperty = new EZData.Property<System.String>();
    public EZData.Property<System.String> IconNameProperty
    {
        get { return _privateIconNameProperty; }
    }

    public System.String IconName
    {
        get
        {
            return IconNameProperty.GetValue();
        }
        set
        {
            IconNameProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Set true for each filled item. Items left over from an earlier, longer list are set false
    /// instead of being removed.
    /// </summary>
    private readonly EZData.Property<System.Boolean> _privateActiveProperty = new EZData.Property<System.Boolean>();
    public EZData.Property<System.Boolean> ActiveProperty
    {
        get { return _privateActiveProperty; }
    }

    public System.Boolean Active
    {
        get
        {
            return ActiveProperty.GetValue();
        }
        set
        {
            ActiveProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Returns the existing item at _idx, or appends a new one when _idx is past the end. The
    /// appended item lands at the current Count, so callers must ask for indexes in order starting
    /// from 0, as WorkshopFromTo does.
    /// </summary>
    public static UnlockUnitContext FindOrCreateItem(Collection<UnlockUnitContext> _displayAttr, int _idx)
    {
        UnlockUnitContext _context = null;

        if (_displayAttr.Count > _idx)
        {
            _context = _displayAttr.GetItem(_idx);
        }
        else
        {
            _context = new UnlockUnitContext();
            _displayAttr.Add(_context);
        }

        return _context;
    }

    public static void WorkshopFromTo(Collection<UnlockUnitContext> _table, int _HQLevFrom, int _HQLevTo, int _ARMLevFrom, int _ARMLevTo, int _AFLevFrom, int _AFLevTo)
    {
        List<UnlockItemData> _dataList = new List<UnlockItemData>();

        // 首先要添加工厂解锁部队的信息（工厂升级只有一个工厂一个等级）
        if (_HQLevTo > _HQLevFrom)
        {
            // For example, raising the headquarter from 3 to 4 might lift the armor workshop's
            // maximum from 2 to 3. That adds one entry labelled with level 3, whose code is the
            // enum name "Armor".
            WorkshopType[] _workshops = new WorkshopType[] { WorkshopType.Armor, WorkshopType.Airforce };

            foreach (var _workshop in _workshops)
            {
                int _from = Headquarter.Inst.GetOtherWorkshopMaxLevel(_HQLevFrom, _workshop);
                int _to = Headquarter.Inst.GetOtherWorkshopMaxLevel(_HQLevTo, _workshop);

                // A maximum of 0 at the new headquarter level means the workshop is not permitted
                // yet, so nothing is listed.
                if (_to > 0 && _to > _from)
                {
                    UnlockItemData _item = new UnlockItemData(
                        false, false,
                        _to, _workshop.ToString()
                        );

                    _dataList.Add(_item);
                }
            }
        }

        // 添加新解锁的部队
        var _newUnitList = ArmyManager.Inst.GetOpenUnit(_HQLevFrom, _HQLevTo, _ARMLevFrom, _ARMLevTo, _AFLevFrom, _AFLevTo);

        foreach (var _each in _newUnitList)
        {
            UnlockItemData _item = new UnlockItemData(
                true, true,
                0, _each
                );

            _dataList.Add(_item);
        }

        // Units whose level cap is raised at the new headquarter level. Units not yet open are
        // skipped, as are units already listed as newly opened, so no unit appears twice in the
        // unit groups.
        if (_HQLevTo != _HQLevFrom)
        {
            var _list = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Headquarter, _HQLevTo);

            foreach (var _each in _list)
            {
                if (ArmyManager.Inst.IsOpen(_each.unitShortCode) == false)
                {
                    continue;
                }

                if (_newUnitList.Contains(_each.unitShortCode))
                {
                    continue;
                }

                UnlockItemData _item = new UnlockItemData(
                    false, true,
                    _each.unitMaxLevel, _each.unitShortCode
                    );

                _dataList.Add(_item);
            }
        }

        // Same filtering as the headquarter block, for the armor workshop at its new level.
        if (_ARMLevTo != _ARMLevFrom)
        {
            var _list = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Armor, _ARMLevTo);

            foreach (var _each in _list)
            {
                if (ArmyManager.Inst.IsOpen(_each.unitShortCode) == false)
                {
                    continue;
                }

                if (_newUnitList.Contains(_each.unitShortCode))
                {
                    continue;
                }

                UnlockItemData _item = new UnlockItemData(
                    false, true,
                    _each.unitMaxLevel, _each.unitShortCode
                    );

                _dataList.Add(_item);
            }
        }
        
        // Same filtering again, for the airforce workshop at its new level.
        if (_AFLevTo != _AFLevFrom)
        {
            var _list = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Airforce, _AFLevTo);

            foreach (var _each in _list)
            {
                if (ArmyManager.Inst.IsOpen(_each.unitShortCode) == false)
                {
                    continue;
                }

                if (_newUnitList.Contains(_each.unitShortCode))
                {
                    continue;
                }

                UnlockItemData _item = new UnlockItemData(
                    false, true,
                    _each.unitMaxLevel, _each.unitShortCode
                    );

                _dataList.Add(_item);
            }
        }

        // _i advances together with i. After the loop it holds the number of filled items, which
        // is where hiding of leftovers starts.
        int _i = 0;
        for (int i = 0; i < _dataList.Count; i++)
        {
            var _context = FindOrCreateItem(_table, _i++);
            var _data = _dataList[i];

            // New entries show the localized "NEW" label; all others show "Lv." followed by their
            // level.
            if (_data.isNew)
            {
                _context.LevelTxt = MonoSingleton<LanguageManager>.inst.GetText("NEW");
            }
            else
            {
                _context.LevelTxt = MonoSingleton<LanguageManager>.inst.GetText("Lv.") + _dataList[i].level.ToString();
            }

            if (_data.isUnit)
            {
                // Unit icons are looked up by the player's country head code followed by the
                // unit's short code. Workshop entries use their code without that prefix.
                var _countryCode = DataUtil.GetCountryHeadCode(GlobalStateKeeper.Instance.PlayerCountry);
                var _unitCode = _countryCode + _data.code;
                _context.IconName = GUIDataManager.Inst.GetUnitIcon(_unitCode);
            }
            else
            {
                _context.IconName = GUIDataManager.Inst.GetUnitIcon(_data.code);
            }

            _context.Active = true;
        }

        // Hides items left from a previous, longer call so their old icons stay out of view.
        for (; _i < _table.Count; _i++)
        {
            _table.GetItem(_i).Active = false;
        }


        // Runs after every Active flag has been set for this call.
        _table.Reposition();
    }
}
