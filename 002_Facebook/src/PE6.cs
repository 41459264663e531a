/*
 * A bomber that moves to within 400 units of its target point and drops a row of bombs one
 * hitRange apart. The bombs alternate half a hitRange below and above the point, and FirePos is
 * hidden after the last one.
 */
using System.Collections;
using UnityEngine;

public class PE6 : BomberAircraft
{
    protected override int GetARRIVE_DIS() { return 400; }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        int bulletCnt = initAttr.bulletNum;
        float hitRange = attackerInfo.GetHitRange();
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
            // With target x 1000, hitRange 100 and four bombs, x runs 900, 1000, 1100, 1200;
            // facing left mirrors this about the target to 1100, 1000, 900, 800.
            tarPos.x = beginPosX + (i + 1) * hitRange;

            if (faceDirection == UnitDirection.LEFT)
            {
                tarPos.x = 2 * targetPoint.x - tarPos.x;
            }
            BulletMgr2D.instance.MakeSuperBomb(DataUtil.GetVisableZ(FirePos.transform.position), DataUtil.GetVisableZ(tarPos), attackerInfo);

            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
        FirePos.SetActive(false);
    }
}
