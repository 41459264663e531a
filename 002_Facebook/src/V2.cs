/*
 * A bomber that hides its model and starts MC_Aircraft with an arrival distance of 0. When it
 * fires, it launches one rocket per bullet from a point 1000 units behind and 500 units above the
 * model. The rockets aim at a row of points one hitRange apart, alternating half a hitRange below
 * and above the target point.
 */
using System.Collections;
using UnityEngine;

public class V2 : BomberAircraft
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
        modelObj.SetActive(false);
        moveComponent = GetComponent<MC_Aircraft>();
        if (moveComponent == null)
        {
            moveComponent = gameObject.AddComponent<MC_Aircraft>();
        }
        moveComponent.StartMove(targetPoint, curMoveDirection, this, 0);
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = initAttr.bulletNum;
        float hitRange = attackerInfo.GetHitRange();
        float fireDis = FaceDirection == UnitDirection.RIGHT ? 1000 : -1000;
        float beginPosX = targetPoint.x - (2 * hitRange);
        for (int i = 0; i < bulletCnt; ++i)
        {
            Vector3 tarPos = Vector3.zero;
            if (i % 2 == 0)
            {
                tarPos.y = targetPoint.y - hitRange * 0.5f;
            }
            else
            {
                tarPos.y = targetPoint.y + hitRange * 0.5f;
            }
            // With target x 1000 and hitRange 100, x runs 900, 1000, 1100 and onward, whichever
            // way the unit faces.
            tarPos.x = beginPosX + (i + 1) * hitRange;
            BulletMgr2D.instance.MakeV2Rocket(DataUtil.GetVisableZ(modelObj.transform.position + new Vector3(-fireDis,500,0)), DataUtil.GetVisableZ(tarPos), attackerInfo);

            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
}
