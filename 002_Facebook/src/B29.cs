/*
 * Bomber that uses the BomberAircraftThree spread. It flies in on an MC_Aircraft mover, reusing an
 * existing one, with arrival distance 100, and deactivates the mover on Regression.
 */
using UnityEngine;

public class B29 : BomberAircraftThree 
{
    public override void Regression()
    {
        base.Regression();

        if (moveComponent != null)
        {
            moveComponent.Inactivate();
        }
    }

    protected override void EquipMoveComponent()
    {
        moveComponent = GetComponent<MC_Aircraft>();
        if (moveComponent == null)
        {
            moveComponent = this.gameObject.AddComponent<MC_Aircraft>();
        }

        moveComponent.StartMove(targetPoint, curMoveDirection, this, 100f);
    }
}
