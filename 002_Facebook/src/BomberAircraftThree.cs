/*
 * Bomber attack that spreads its bombs along x around the target point and mirrors the spread by
 * facing direction.
 */
using UnityEngine;
using System.Collections;

public class BomberAircraftThree : GeneralAircraft
{
    private float maxDis = 50f;
    
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = initAttr.bulletNum;
        float sign = FaceDirection == UnitDirection.RIGHT ? 1 : -1;
        float dis = sign * maxDis;
        float preDis = -sign*100;
        for (int i = 0; i < bulletCnt; ++i)
        {
            float yOffset = 0f;
            if (i == 1)
                yOffset = 50f;
            // The x offset is sign·105·i − sign·100. Facing right, the bombs land at −100, +5 and
            // +110 from the target, and only the second bomb is raised by 50.
            BulletMgr2D.instance.MakeSuperBomb(DataUtil.GetVisableZ(transform.position), DataUtil.GetVisableZ(targetPoint + new Vector3(dis * i*2.1f + preDis, yOffset, 0)), attackerInfo);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
}
