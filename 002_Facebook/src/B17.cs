/*
 * Bomber that flies toward its target point on an MC_Aircraft mover, reusing one already on the
 * object, and deactivates that mover when the unit is reset through Regression.
 */
using UnityEngine;

public class B17 : BomberAircraft 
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

        // The arrival distance comes from the virtual GetARRIVE_DIS rather than a fixed value.
        moveComponent.StartMove(targetPoint, curMoveDirection, this, GetARRIVE_DIS());
    }
}
