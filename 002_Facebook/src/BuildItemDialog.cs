/*
 * Info popup for one unit, positioned at a point given relative to a bar item and filled through
 * EZData Property bindings that the UI reads. Show computes health, damage and range from the
 * unit's base attributes plus the total upgrade bonus at its current level. Depending on the
 * unit's category and code, it then fills three name/value pairs with different meanings. Either
 * the left or the right frame is shown, never both.
 */
using EZData;
using UnityEngine;

public class BuildItemDialog : MonoBehaviourContext
{
    public GameObject leftDialog;
    public GameObject rightDialog;

    /// <summary>
    /// Each backing Property is exposed twice: as the Property object for binding, and as a plain
    /// string or int wrapper whose setter pushes the value through SetValue.
    /// </summary>
    private readonly Property<string> _privateHpProperty = new Property<string>();
    private readonly Property<string> _privateAtkRangeProperty = new Property<string>();
    private readonly Property<string> _privateDpsProperty = new Property<string>();
    private readonly Property<string> _privateUnitNameProperty = new Property<string>();

    private readonly Property<int> _privateUnitLevelProperty = new Property<int>();

    private readonly Property<string> _privateDpsNameProperty = new Property<string>();

    private readonly Property<string> _privateHpNameProperty = new Property<string>();

	private readonly Property<string> _privateAtkRangeNameProperty = new Property<string>();
	
    public Property<string> HpProperty
    {
        get { return _privateHpProperty; }
    }

    public string Hp
    {
        get { return HpProperty.GetValue(); }
        set { HpProperty.SetValue(value); }
    }

    public Property<string> AtkRangeProperty
    {
        get { return _privateAtkRangeProperty; }
    }

    public string AtkRange
    {
        get { return AtkRangeProperty.GetValue(); }
        set { AtkRangeProperty.SetValue(value); }
    }

    public Property<string> DpsProperty
    {
        get { return _privateDpsProperty; }
    }

    public string Dps
    {
        get { return DpsProperty.GetValue(); }
        set { DpsProperty.SetValue(value); }
    }

    public Property<string> UnitNameProperty
    {
        get { return _privateUnitNameProperty; }
    }

    public string UnitName
    {
        get { return UnitNameProperty.GetValue(); }
        set { UnitNameProperty.SetValue(value); }
    }

    public Property<int> UnitLevelProperty
    {
        get { return _privateUnitLevelProperty; }
    }

    public int UnitLevel
    {
        get { return UnitLevelProperty.GetValue(); }
        set { UnitLevelProperty.SetValue(value); }
    }

    public Property<string> DpsNameProperty
    {
        get { return _privateDpsNameProperty; }
    }

    public string DpsName
    {
        get { return DpsNameProperty.GetValue(); }
        set { DpsNameProperty.SetValue(value); }
    }

    public Property<string> HpNameProperty
    {
        get { return _privateHpNameProperty; }
    }

    public string HpName
    {
        get { return HpNameProperty.GetValue(); }
        set { HpNameProperty.SetValue(value); }
    }

    public Property<string> AtkRangeNameProperty
    {
        get { return _privateAtkRangeNameProperty; }
    }

    public string AtkRangeName
    {
        get { return AtkRangeNameProperty.GetValue(); }
        set { AtkRangeNameProperty.SetValue(value); }
    }

    void Awake()
    {
        // Starts hidden; only Show turns it on.
        Hide();
    }

    public void Show(Transform _relateTrans, Vector3 _relatePos, string _unitCode, bool _reverse)
    {
        if (_relateTrans != null)
        {
            gameObject.SetActive(true);
            // The offset is in the related transform's local space, so BuildBarControl's
            // Vector3.up * 64 lands above the item whatever its scale.
            transform.position = _relateTrans.TransformPoint(_relatePos);
            string unitCode = _unitCode;
            int unitLevel = UnitLevelManager.Inst.GetUnitLevel(unitCode);
            UnitUpgradeAttr totalUpgradeAttr = BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(unitCode, unitLevel);
            UnitInitAttr initAttr = BasicAttrManager.instance.GetUnitInitAttr(unitCode);
            float hpVal = initAttr.hp + totalUpgradeAttr.GetAttrVal(UnitAttrType.Hp);
            // Ground damage per second is damage times attack frequency: damage 10 with +2 from
            // upgrades at frequency 1.5 gives 18.
            float dpsVal = (initAttr.damage + totalUpgradeAttr.GetAttrVal(UnitAttrType.Damage)) * initAttr.atkFreq;
            float atkRange = initAttr.atkDist + totalUpgradeAttr.GetAttrVal(UnitAttrType.AtkRng);
            HpName = "HP:";
			if(initAttr.category == ArmyCategory.AIRFORCE)		// Airforce UI
			{
				// For airforce units the three slots are repurposed: the HP slot carries the main
				// value, the DPS slot the range, and the range slot is blanked.
				dpsVal = initAttr.damage + totalUpgradeAttr.GetAttrVal(UnitAttrType.Damage);
				atkRange = initAttr.damageDist + totalUpgradeAttr.GetAttrVal(UnitAttrType.DmgRng);
				if(_unitCode.Contains("F6"))
				{
					// Range is scaled by 4 for codes containing F6 and by 2 for other airforce
					// units.
					atkRange *= 4f;
				}
				else
				{
					atkRange *= 2f;
				}
				if(DataUtil.IsMedicAirforce(_unitCode))
				{
                    HpName = MonoSingleton<LanguageManager>.inst.GetText("TotalMdc") + ":";
					// Medic airforce shows the raw damage value under the TotalMdc text.
					Hp = dpsVal.ToString ("F0");
				}
				else if(DataUtil.IsSpiritAirforce(_unitCode))
				{
                    HpName = MonoSingleton<LanguageManager>.inst.GetText("Damage Increase") + ":";
					// Shown as a percent: 0.15 becomes "15%", since F0 rounds to whole numbers.
					Hp = (dpsVal*100).ToString("F0")+"%";
				}
				else
				{
					// Other airforce units show damage per bullet: 40 over 4 bullets shows 10.
					dpsVal /= initAttr.bulletNum;		// Show dpsVal by default
                    HpName = MonoSingleton<LanguageManager>.inst.GetText("Dmg") + ":"; ;
					Hp = dpsVal.ToString("F0");
				}
                DpsName = MonoSingleton<LanguageManager>.inst.GetText("Range") + ":";
				Dps = atkRange.ToString("F0");
                AtkRangeName = string.Empty;
				AtkRange = string.Empty;
			}
			else
			{
	            if (_unitCode.Contains("E3")) //unit medic
	            {
                    DpsName = MonoSingleton<LanguageManager>.inst.GetText("Heal") + ":";
	                // The figure is a base rate plus the MdcSpd upgrade, shown per second.
	                Dps = EtceteraValue.medicRecoverRate + totalUpgradeAttr.GetAttrVal(UnitAttrType.MdcSpd) + "/s";
	            }
	            else if (_unitCode.Contains("S1")) //unit S1
	            {
                    DpsName = MonoSingleton<LanguageManager>.inst.GetText("Repair") + ":";
	                Dps = EtceteraValue.repairRecoverRate + totalUpgradeAttr.GetAttrVal(UnitAttrType.FixSpd) + "/s";
	            }
	            else
	            {
                    DpsName = "DPS:";
	                if (_unitCode.Contains("H1")) // unit H1
	                {
	                    // H1 also reports its damage per bullet, and its range further down as a
	                    // minimum-to-maximum span.
	                    dpsVal /= initAttr.bulletNum;
	                }
	                Dps = dpsVal.ToString("F0");
	            }
                AtkRangeName = MonoSingleton<LanguageManager>.inst.GetText("Distance") + ":";
	            Hp = hpVal.ToString("F0");
	            AtkRange = atkRange.ToString("F0");
	            if (_unitCode.Contains("H1")) // unit H1
	            {
                    AtkRange = EtceteraValue.h1MinAtkRng + "-" + AtkRange;
	            }
			}
            UnitName = MonoSingleton<LanguageManager>.inst.GetUnitShortName(unitCode);
            UnitLevel = unitLevel;
            leftDialog.SetActive(!_reverse);
            rightDialog.SetActive(_reverse);
        }
        else
        {
            // A null anchor hides the dialog instead of positioning it.
            Hide();
        }
    }

    public void Hide()
    {
        // Both frames are turned off as well, so the next Show enables only the one it picks.
        gameObject.SetActive(false);
        leftDialog.SetActive(false);
        rightDialog.SetActive(false);
    }
}
