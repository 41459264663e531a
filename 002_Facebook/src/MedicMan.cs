/*
 * Medic soldier that attaches a MedicComponent once with the medic range and re-initialises it on
 * every InitCompleted. It notifies the component on death before normal dying runs.
 */
using UnityEngine;

public class MedicMan : RifleMan
{
	MedicComponent mc;

    protected override void  InitCompleted()
    {
		base.InitCompleted();
		if(mc == null)
		{
			mc = gameObject.AddComponent<MedicComponent>();
			// The range is set only when the component is first created.
			mc.SetRange(EtceteraValue.medicRange);
		}
		mc.Init(this);
    }

    public override void StartDie()
    {
        if (mc != null)
            mc.OnUnitDie();
        base.StartDie();
    }
}
