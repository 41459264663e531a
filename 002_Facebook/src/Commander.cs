/*
 * Commander soldier that attaches an AttackGainComponet once and re-initialises it with the
 * commander spirit range on every InitCompleted. It notifies the component of death before normal
 * dying runs.
 */
using UnityEngine;

// 指挥官
public class Commander : RifleMan
{
    AttackGainComponet ac;

    protected override void InitCompleted()
    {
        base.InitCompleted();
        if (ac == null)
        {
            ac = gameObject.AddComponent<AttackGainComponet>();
        }
        ac.Init(this);
        ac.SetRange(EtceteraValue.commanderSpiritRange);
    }

    public override void StartDie()
    {
        ac.OnUnitDie();
        base.StartDie();
    }
}
