/*
 * Fighter attack that fires bulletNum bullets, one every 0.07 seconds, in two staggered rows above
 * and below the target line, and plays the fire sound at each aim point.
 */
using UnityEngine;
using System.Collections;

public class F5_Aircraft : FighterAircraft
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        float hitRange = attackerInfo.GetHitRange();
        int bulletCnt = initAttr.bulletNum;
        // Even shots land at beginPosX+(i+1)·hitRange on the upper row, odd shots at
        // beginPosX+(i+2)·hitRange on the lower row. With 4 bullets and hitRange 10, beginPosX is
        // x−30, so the upper row gets x−20 and x and the lower row gets x and x+20.
        float beginPosX = targetPoint.x - (bulletCnt * 0.5f + 1) * 0.5f * 2 * hitRange;
        for (int i = 0; i < bulletCnt; ++i)
        {
            Vector3 targetPos = Vector3.zero;
            if (i % 2 == 0)
            {
                targetPos.y = 0.5f * hitRange + targetPoint.y;
                targetPos.x = i * hitRange + hitRange + beginPosX;
            }
            else
            {
                targetPos.y = targetPoint.y - 0.5f * hitRange;
                targetPos.x = (i + 2) * hitRange + beginPosX;
            }

            if (faceDirection == UnitDirection.LEFT)
            {
                targetPos.x = 2 * targetPoint.x - targetPos.x;
            }
            BulletMgr2D.instance.MakeSuperBullet(DataUtil.GetVisableZ(FirePos.transform.position), DataUtil.GetVisableZ(targetPos), attackerInfo);
			UnitsAudioHelper.PlayClip(unitCode, targetPos, SoundType.fire);
            yield return new WaitForSeconds(0.07f);
        }
    }
}
