/*
 * Heals units of the owner's own category while they stand in its area. Soldiers use the medic
 * rate plus the MdcSpd upgrade; other categories use the repair rate plus FixSpd. Both heal at
 * medicRecoverInterval. Entering units start InHeal and are tracked in nearUnits, and leaving or
 * the owner's death ends their healing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedicComponent : AreaEffectComponent
{
	private int medicValue;
	private float medicInterval;
    public override void Init(BasicUnit _owner)
    {
        base.Init(_owner);
		careCategory.Add(owner.Category);

		UnitUpgradeAttr attr =
			BasicAttrManager.instance.CalcTotalUnitUpgradeAttr(_owner.UnitCode, _owner.Level);
        
		if (_owner.Category == ArmyCategory.SOLDIERS)
		{
			// The float rates and upgrade values are truncated to int before being added.
			medicValue = (int)EtceteraValue.medicRecoverRate;
            medicValue += (int)attr.GetAttrVal(UnitAttrType.MdcSpd);
		}
		else
		{
			medicValue = (int)EtceteraValue.repairRecoverRate;
            medicValue += (int)attr.GetAttrVal(UnitAttrType.FixSpd);
		}
		medicInterval = EtceteraValue.medicRecoverInterval;
    }

	protected override void OnUnitEnterArea(BasicUnit _bu)
	{
        // A unit already healing is neither restarted nor tracked, so this medic never ends
        // healing it did not start.
        if (!_bu.IsHealing)
        {
			_bu.InHeal(medicValue, medicInterval);
            nearUnits.Add(_bu);
        }
    }

    protected override void OnUnitExitArea(BasicUnit _bu)
    {
        // Only units this medic tracks are stopped here.
        if (_bu.IsHealing && nearUnits.Contains(_bu))
        {
			_bu.OutHeal();
            nearUnits.Remove(_bu);
        }
    }
    public override void OnUnitDie()
    {
        base.OnUnitDie();
        foreach (BasicUnit bu in nearUnits)
        {
			bu.OutHeal();
        }
    }
}
