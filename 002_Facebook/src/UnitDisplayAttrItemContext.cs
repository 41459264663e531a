/*
 * Holds the bindable data for one row of a unit's attribute list (icon, name, value, per-level
 * increase and visibility), each kept in an EZData Property that UI bindings can attach to. The
 * static UpdateDisplayAttr fills a Collection of these rows for one unit code. It reads the unit's
 * level info and the list of attributes to show, then reuses or appends rows by index through
 * FindOrCreateItem. For each attribute it computes a number, formats it as text, and finally hides
 * leftover rows and calls Reposition on the collection. Rows persist across calls, so each pass
 * overwrites all five values of every row it fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EZData;

/// <summary>
/// 在引用GameObject中，载入这个GameObject里面需要使用的Context class
/// </summary>
public class UnitDisplayAttrItemContext : Context
{
    public UnitDisplayAttrItemContext()
        :base()
    {
    }
    /// <summary>
    /// Each displayed value is a pair: a readonly Property object that bindings attach to, and a
    /// plain property that reads and writes through that same object, so code and UI share one
    /// value.
    /// </summary>
    private readonly Property<string> _privateIconNameProperty = new Property<string>();
    public Property<string> IconNameProperty
    {
        get
        {
            return this._privateIconNameProperty;
        }
    }
    /// <summary>
    /// No backing field of its own; get and set go straight to IconNameProperty, so setting
    /// IconName is the same as calling SetValue on the bound property.
    /// </summary>
    public string IconName
    {
        get
        {
            return this.IconNameProperty.GetValue();
        }
        set
        {
            this.IconNameProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateAttrNameProperty = new Property<string>();
    public Property<string> AttrNameProperty
    {
        get
        {
            return this._privateAttrNameProperty;
        }
    }
    public string AttrName
    {
        get
        {
            return this.AttrNameProperty.GetValue();
        }
        set
        {
            this.AttrNameProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateAttrValProperty = new Property<string>();
    public Property<string> AttrValProperty
    {
        get
        {
            return this._privateAttrValProperty;
        }
    }
    public string AttrVal
    {
        get
        {
            return this.AttrValProperty.GetValue();
        }
        set
        {
            this.AttrValProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateAttrAddValProperty = new Property<string>();
    public Property<string> AttrAddValProperty
    {
        get
        {
            return this._privateAttrAddValProperty;
        }
    }
    public string AttrAddVal
    {
        get
        {
            return this.AttrAddValProperty.GetValue();
        }
        set
        {
            this.AttrAddValProperty.SetValue(value);
        }
    }
    /// <summary>
    /// Visibility flag: UpdateDisplayAttr sets it true on every row it fills, spacer included, and
    /// false on the surplus rows after the last attribute.
    /// </summary>
    private readonly Property<bool> _privateActiveProperty = new Property<bool>();
    public Property<bool> ActiveProperty
    {
        get
        {
            return this._privateActiveProperty;
        }
    }
    public bool Active
    {
        get
        {
            return this.ActiveProperty.GetValue();
        }
        set
        {
            this.ActiveProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Returns the row at _idx when one exists, otherwise creates a row and appends it. Appending
    /// lands at _idx only when Count equals _idx, which holds because UpdateDisplayAttr asks for
    /// indices 0, 1, 2… in order.
    /// </summary>
    public static UnitDisplayAttrItemContext FindOrCreateItem(Collection<UnitDisplayAttrItemContext> _displayAttr, int _idx)
    {
        UnitDisplayAttrItemContext _ctx = null;
        // Example: with 3 rows, _idx 2 reuses the last row, while _idx 3 creates a fourth row that
        // becomes index 3.
        if (_displayAttr.Count > _idx)
        {
            // 复用
            _ctx = _displayAttr.GetItem(_idx);
        }
        else
        {
            // 生成
            _ctx = new UnitDisplayAttrItemContext();
            _displayAttr.Add(_ctx);
        }
        return _ctx;
    }

    /// <summary>
    /// Rebuilds the rows for _unitCode in the order given by GetUnitDisplayAttr. When _append is
    /// false, the increase column is left empty on every row.
    /// </summary>
    public static void UpdateDisplayAttr(Collection<UnitDisplayAttrItemContext> _displayAttr, string _unitCode, bool _append = true)
    {
        // Counts rows used so far, including the spacer row. After the loop it points at the first
        // row that was not filled.
        int cnt = 0;
        UnitLevelInfo _info = UnitLevelManager.Inst.GetUnitLevelInfo(_unitCode);
        List<UnitDisplayAttr> _listUnitDisplayAttr = GUIDataManager.Inst.GetUnitDisplayAttr(_unitCode);
        // Ensures at most one spacer row. The spacer goes before the first attribute whose enum
        // value is at least Atk, so this depends on the enum's order. If no such attribute is
        // listed, no spacer is added.
        bool first = false;
        foreach (var _each in _listUnitDisplayAttr)
        {
            // 加一个换行符数据占位
            if (!first && _each >= UnitDisplayAttr.Atk)
            {
                first = true;
                UnitDisplayAttrItemContext _space = FindOrCreateItem(_displayAttr, cnt++);
                // The spacer has no text but stays active, so it still takes a slot in the layout
                // and separates the two groups.
                _space.AttrName = null;
                _space.IconName = null;
                _space.AttrVal = null;
                _space.AttrAddVal = null;
                _space.Active = true;
            }

            // Level data is looked up again for each attribute. _nextLv stops at 12 and is read
            // only by the Cost case; at level 12 both cost lookups use level 12.
            UnitDisplayAttrItemContext _ctx = FindOrCreateItem(_displayAttr, cnt++);

            // 初始
            UnitInitAttr _initAttr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
            // 当前等级
            int _curLv = _info.Level;
            // 下一等级 = (当前等级 < 12 ? 当前等级 + 1 : 12)
            int _nextLv = (_info.Level < 12 ? _info.Level + 1 : 12);
            // 当前等级属性
            UnitUpgradeAttr _curAttr = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(_unitCode, _curLv);
            // 下一等级属性增量
            UnitUpgradeAttr _addAttr = BasicAttrManager.instance.GetUnitUpgradeAttr(_unitCode, _curLv);

            // 由于强化后的计算值为小数，为了显示整数，统一四舍五入取整
            float num = 0;
            // 当前等级各个属性值
            float cur = 0;
            // 属性提高值
            float add = 0;
            // 这个员工类型的这个属性展示出来的值
            switch (_each)
            {
                // 血量
                case UnitDisplayAttr.Hp:
                    {
                        // For most stats, num starts as the unit's initial value and cur is the
                        // summed upgrade at the current level. The two are added after the switch.
                        cur = _curAttr.GetAttrVal(UnitAttrType.Hp);
                        add = _addAttr.GetAttrVal(UnitAttrType.Hp);
                        num = _initAttr.hp;
                        break;
                    }
                // 攻击力
                case UnitDisplayAttr.Atk:
                    {
                        // 显示为秒攻击力：武器的攻击力+攻击力强化-》（子弹攻击力强化*子弹攻击频率）
                        cur = _curAttr.GetAttrVal(UnitAttrType.Damage) * _initAttr.atkFreq;
                        // Shown as damage per second: per-shot damage times attack frequency.
                        // Example: damage 10 at atkFreq 2 gives a base of 20.
                        add = _addAttr.GetAttrVal(UnitAttrType.Damage) * _initAttr.atkFreq;
                        num = _initAttr.damage * _initAttr.atkFreq;
                        // H1这种有两枚子弹的攻击力显示为单枚子弹的秒伤
                        if (_unitCode.Contains("H1"))
                        {
                            // For codes containing "H1", all three values are divided by
                            // bulletNum. Example: 20 with bulletNum 2 shows as 10.
                            cur /= _initAttr.bulletNum;
                            add /= _initAttr.bulletNum;
                            num /= _initAttr.bulletNum;
                        }
                        break;
                    }
                // 每发攻击力
                case UnitDisplayAttr.Dmg:
                    {
                        // 显示为每发攻击力：武器的攻击力+攻击力强化
                        cur = _curAttr.GetAttrVal(UnitAttrType.Damage); 
                        add = _addAttr.GetAttrVal(UnitAttrType.Damage); 
                        // Per-shot damage, without frequency.
                        num = _initAttr.damage;
                        // F1齿轮喷火器/F3热带雨林杀手/F5铲车/F6假寐杀手有两枚子弹的攻击力显示为单枚子弹的攻击力
                        if (_unitCode.Contains("F1") || _unitCode.Contains("F3") || _unitCode.Contains("F5") || _unitCode.Contains("F6"))
                        {
                            // Contains matches the substring anywhere in the code, so any code
                            // holding one of these four strings is divided by bulletNum.
                            cur /= _initAttr.bulletNum;
                            add /= _initAttr.bulletNum;
                            num /= _initAttr.bulletNum;
                        }
                        break;
                    }
                // 药品投放速度
                case UnitDisplayAttr.MdcSpd:
                    {
                        // The base rate comes from EtceteraValue and goes into cur, with num left
                        // at 0, so the shown total is the base rate plus the upgrade.
                        cur = EtceteraValue.medicRecoverRate + _curAttr.GetAttrVal(UnitAttrType.MdcSpd);
                        add = _addAttr.GetAttrVal(UnitAttrType.MdcSpd);
                        num = 0;
                        break;
                    }
                // 维修投放速度
                case UnitDisplayAttr.FixSpd:
                    {
                        // Same pattern as MdcSpd, using the repair rate.
                        cur = EtceteraValue.repairRecoverRate + _curAttr.GetAttrVal(UnitAttrType.FixSpd);
                        add = _addAttr.GetAttrVal(UnitAttrType.FixSpd);
                        num = 0;
                        break;
                    }
                // 攻击范围
                case UnitDisplayAttr.AtkRng:
                    {
                        // Range stat that gets the " min-max" form for H1 further down.
                        cur = _curAttr.GetAttrVal(UnitAttrType.AtkRng);
                        add = _addAttr.GetAttrVal(UnitAttrType.AtkRng);
                        num = _initAttr.atkDist;
                        break;
                    }
                // 伤害范围
                case UnitDisplayAttr.DmgArea:
                    {
                        // 界面显示为直径（*2）
                        cur = 2 * _curAttr.GetAttrVal(UnitAttrType.DmgRng);
                        // Radius is doubled to show a diameter. For F6 it is doubled again: radius
                        // 3 becomes 6, then 12.
                        add = 2 * _addAttr.GetAttrVal(UnitAttrType.DmgRng);
                        num = 2 * _initAttr.damageDist;
                        // F6假寐杀手伤害范围再乘以2
                        if (_unitCode.Contains("F6"))
                        {
                            cur *= 2;
                            add *= 2;
                            num *= 2;
                        }
                        break;
                    }
                // 医药救援范围
                case UnitDisplayAttr.MdcRng:
                    {
                        // A fixed constant: add stays 0, so no increase is shown.
                        cur = 0;
                        num = EtceteraValue.medicRange;
                        break;
                    }
                // 维修范围
                case UnitDisplayAttr.FixRng:
                    {
                        cur = 0;
                        num = EtceteraValue.fixRange;
                        break;
                    }
                // 消耗资源
                case UnitDisplayAttr.Cost:
                    {
                        // Shows current gold cost, with add as the step to the next level, and cur
                        // stays 0. Example: 100 at level 3 and 150 at level 4 show "100" and
                        // "+50". At level 12, add is 0 and the column is blank.
                        UnitTrainingCost _cost = BasicAttrManager.instance.GetUnitTrainingCost(_unitCode, _curLv);
                        UnitTrainingCost _costNext = BasicAttrManager.instance.GetUnitTrainingCost(_unitCode, _nextLv);
                        num = _cost.gold;
                        add = _costNext.gold - _cost.gold;
                        break;
                    }
                // 人口占用
                case UnitDisplayAttr.Pupo:
                    {
                        // Population use has no per-level increase.
                        num = BasicAttrManager.instance.GetUnitPopu(_unitCode);
                        add = 0;
                        break;
                    }
                // 攻击方式
                case UnitDisplayAttr.AttSty:
                    {
                        // Leaves all numbers at 0; the value is replaced by text further down.
                        break;
                    }
                // 移动速度
                case UnitDisplayAttr.MovSpd:
                    {
                        // Same base-plus-upgrade pattern as Hp.
                        cur = _curAttr.GetAttrVal(UnitAttrType.MovSpd);
                        add = _addAttr.GetAttrVal(UnitAttrType.MovSpd);
                        num = _initAttr.speed;
                        break;
                    }
                // 地雷持有数
                case UnitDisplayAttr.MineCnt:
                    {
                        // A fixed count of 10 with no increase.
                        num = 10;
                        add = 0;
                        break;
                    }
                // 暴击
                case UnitDisplayAttr.Cri:
                    {
                        // Same base-plus-upgrade pattern.
                        cur = _curAttr.GetAttrVal(UnitAttrType.Cri);
                        add = _addAttr.GetAttrVal(UnitAttrType.Cri);
                        num = _initAttr.cri;
                        break;
                    }
                // 闪避
                case UnitDisplayAttr.Avoid:
                    {
                        cur = _curAttr.GetAttrVal(UnitAttrType.Avoid);
                        add = _addAttr.GetAttrVal(UnitAttrType.Avoid);
                        num = _initAttr.avoid;
                        break;
                    }
                // An attribute not listed here shows "0" with no increase.
                default:
                    break;
            }
            // Final shown value = initial or base value + current-level upgrade total.
            num = num + cur;

            // The localisation key is the enum member's name, e.g. "Hp".
            _ctx.IconName = GUIDataManager.Inst.GetUnitAttrIconName(_each);
            _ctx.AttrName = MonoSingleton<LanguageManager>.inst.GetText(_each.ToString());

            // 以下为了兼容显示空军

            // 如果是空军，那么范围需要显示为射程
            if (DataUtil.IsMedicAirforce(_unitCode))
            {
                // Medic airforce units only relabel two rows. DmgArea reads as "Range", and Dmg
                // reads as a medicine total with the MdcSpd icon. The numbers are unchanged.
                if (_each == UnitDisplayAttr.DmgArea)
                {
                    _ctx.AttrName = MonoSingleton<LanguageManager>.inst.GetText("Range");
                    _ctx.IconName = GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.DmgArea);
                }
                else if (_each == UnitDisplayAttr.Dmg)
                {
                    _ctx.AttrName = MonoSingleton<LanguageManager>.inst.GetText("TotalMdc");
                    _ctx.IconName = GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.MdcSpd);
                }
            }
            else if (DataUtil.IsSpiritAirforce(_unitCode))
            {
                // Spirit airforce units also relabel Dmg, and the value of that row is shown as a
                // percentage below.
                if (_each == UnitDisplayAttr.DmgArea)
                {
                    _ctx.AttrName = MonoSingleton<LanguageManager>.inst.GetText("Range");
                    _ctx.IconName = GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.DmgArea);
                }
                else if (_each == UnitDisplayAttr.Dmg)
                {
                    _ctx.AttrName = MonoSingleton<LanguageManager>.inst.GetText("Damage Increase");
                    _ctx.IconName = GUIDataManager.Inst.GetUnitAttrIconName(UnitDisplayAttr.Dmg);
                }
            }

            // 如果是攻击方式则显示为文字描述
            if (_each == UnitDisplayAttr.AttSty)
            {
                // Attack style shows localised text looked up from the unit's style key instead of
                // a number.
                _ctx.AttrVal = MonoSingleton<LanguageManager>.inst.GetText(GUIDataManager.Inst.GetUnitAttStyle(_unitCode));
            }
            else
            {
                // "F0" rounds to a whole number, e.g. 12.6 shows as "13".
                _ctx.AttrVal = num.ToString("F0");

                if (_each == UnitDisplayAttr.Dmg && DataUtil.IsSpiritAirforce(_unitCode))
                {
                    // This overwrites the plain number: 0.25 shows as "25%".
                    _ctx.AttrVal = (num * 100).ToString("F0") + "%";
                }
            }

            // H1的攻击范围为八角星，最大攻击距离为最大圆半径，最小攻击距离为最小圆半径。
            if (_each == UnitDisplayAttr.AtkRng && _unitCode.Contains("H1"))
            {
                // The value becomes "min-max", with the fixed minimum from EtceteraValue put
                // before the rounded maximum.
                _ctx.AttrVal = EtceteraValue.h1MinAtkRng + "-" + _ctx.AttrVal;
            }

            // The check uses the unrounded add, so it only skips the column when add is exactly 0.
            // The else branch clears the text so a reused row does not keep an old increase.
            if (_append && add != 0)
            {
                if (_each == UnitDisplayAttr.Dmg && DataUtil.IsSpiritAirforce(_unitCode))
                {
                    // Percentage form matching the spirit airforce value above: 0.05 shows as
                    // "+5%".
                    _ctx.AttrAddVal = "+" + (add * 100).ToString("F0") + "%";
                }
                // "+" + 当前等级和下一级的属性差值
                else
                {
                    // The plus sign is added by hand, because "F0" only adds a minus sign for
                    // negatives.
                    _ctx.AttrAddVal = "+" + add.ToString("F0");
                }
            }
            else
            {
                _ctx.AttrAddVal = string.Empty;
            }
            // Marks the row visible, since a reused row may have been hidden by an earlier, longer
            // list.
            _ctx.Active = true;
        }

        // 把剩余的（多余的item）设置为不可见
        for (; cnt < _displayAttr.Count; cnt++)
        {
            // Rows left over from an earlier, longer list are hidden rather than removed, so they
            // stay available for reuse on the next call.
            UnitDisplayAttrItemContext _ctx = _displayAttr.GetItem(cnt);
            _ctx.Active = false;
        }
        // Runs once, after all rows are filled or hidden, so the layout reflects the final set of
        // active rows.
        _displayAttr.Reposition();
    }
}
