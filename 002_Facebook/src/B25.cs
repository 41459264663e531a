/*
 * Bomber whose burst walks small bombs across the target point, alternating above and below it,
 * one every 0.08 seconds. It flies in on an MC_Aircraft mover with a fixed arrival distance of
 * 800.
 */
using UnityEngine;
using System.Collections;

public class B25 : BomberAircraft 
{

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        Vector3 tarPos = targetPoint;
        int bulletCnt = initAttr.bulletNum;
        float interval = 0.08f;
        float sign = FaceDirection == UnitDirection.RIGHT ? 1 : -1;
        float deltaY = 10.5f;
        for (int i = 0; i < bulletCnt; ++i)
        {
            // Bombs step 52.5 units per shot, starting 210 units behind the target in the facing
            // direction. Facing right, shot 0 lands at x−210, shot 4 at x, and shot 8 at x+210.
            tarPos.x = targetPoint.x + sign*25f*2.1f*i - 25f*8.4f*sign;
            tarPos.y = targetPoint.y + deltaY;
            // Flipping the sign puts the bombs alternately 10.5 units above and below the target
            // line.
            deltaY = -deltaY;
            BulletMgr2D.instance.MakeLittleBomb(DataUtil.GetVisableZ(modelObj.transform.position), DataUtil.GetVisableZ(tarPos), attackerInfo);
            yield return new WaitForSeconds(interval);
        }
    }

    protected override void EquipMoveComponent()
    {
        moveComponent = GetComponent<MC_Aircraft>();
        if (moveComponent == null)
        {
            moveComponent = this.gameObject.AddComponent<MC_Aircraft>();
        }

        moveComponent.StartMove(targetPoint, curMoveDirection, this, 800f);
    }
}
