/*
 * A commander aura: friendly armour and soldier units inside the area get a power-up at the
 * configured command rate, and lose it when they leave the area or the owner dies.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>The attack gain componet.</summary>
public class AttackGainComponet : AreaEffectComponent
{
    /// <summary>
    /// Init with the specified _owner.
    /// </summary>
    /// <param name='_owner'>
    /// Owner unit.
    /// </param>
    public override void Init(BasicUnit _owner)
    {
        base.Init(_owner);
        // Added after base.Init, which empties the category list.
        careCategory.Add(ArmyCategory.ARMOR);
        careCategory.Add(ArmyCategory.SOLDIERS);
    }

    /// <summary>
    /// Fires the BUF.
    /// </summary>
    /// <param name="_bu">Bu.</param>
    protected override void OnUnitEnterArea(BasicUnit _bu)
    {
        // Units already powered up, by this or any other source, are skipped, so nearUnits holds
        // only units this component powered.
        if (!_bu.IsPowerUp)
        {
            _bu.InPowerUp(EtceteraValue.cmdPowerAddRate);
            nearUnits.Add(_bu);
        }
    }

    /// <summary>
    /// Clears the BUF.
    /// </summary>
    /// <param name="_bu">Bu.</param>
    protected override void OnUnitExitArea(BasicUnit _bu)
    {
        // Only a power-up this component granted is removed, which leaves boosts from other
        // sources in place.
        if (_bu.IsPowerUp && nearUnits.Contains(_bu))
        {
            _bu.OutPowerUp();
            nearUnits.Remove(_bu);
        }
    }

    /// <summary>
    /// Raises the unit die event.
    /// </summary>
    public override void OnUnitDie()
    {
        // The base call stops further scans; every unit this component powered then has the boost
        // removed.
        base.OnUnitDie();
        foreach (BasicUnit bu in nearUnits)
        {
            bu.OutPowerUp();
        }
    }
}
