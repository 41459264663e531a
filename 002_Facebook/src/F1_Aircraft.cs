/*
 * Fighter attack that fires bullets in pairs, one above and one below the target line, and marches
 * the pairs across the target point. A parallel coroutine plays the fire sound at twice the firing
 * rate until the burst ends.
 */
using UnityEngine;
using System.Collections;

public class F1_Aircraft : FighterAircraft 
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        float hitRange = attackerInfo.GetHitRange();
        int bulletCnt = initAttr.bulletNum;
        // Integer division means bulletCnt/2 pairs are fired, so 7 bullets give 3 pairs. With 6
        // bullets and hitRange 10, beginPosX is x−30 and the pairs land at x−20, x and x+20, at
        // y±5.
        float beginPosX = targetPoint.x - bulletCnt / 2 * hitRange;

        // The sound loop is started by name so that the matching StopCoroutine by name can end it,
        // because it never ends by itself.
        StartCoroutine("FireSound");
        for (int i = 0; i < bulletCnt / 2; ++i)
        {
            Vector3 targetPosUp = Vector3.zero;
            Vector3 targetPosDown = Vector3.zero;
            targetPosUp.y = targetPoint.y + hitRange * 0.5f;
            targetPosDown.y = targetPoint.y - hitRange * 0.5f;
            targetPosUp.x = targetPosDown.x = beginPosX + i * 2 * hitRange + hitRange;

            if (faceDirection == UnitDirection.LEFT)
            {
                // Facing left mirrors the x position about the target point.
                targetPosUp.x = 2 * targetPoint.x - targetPosUp.x;
                targetPosDown.x = targetPosUp.x;
            }

            BulletMgr2D.instance.MakeSuperBullet(DataUtil.GetVisableZ(FirePos.transform.position), DataUtil.GetVisableZ(targetPosUp), attackerInfo);
            BulletMgr2D.instance.MakeSuperBullet(DataUtil.GetVisableZ(FirePos.transform.position), DataUtil.GetVisableZ(targetPosDown), attackerInfo);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
        StopCoroutine("FireSound");
    }

    IEnumerator FireSound()
    {
        while (true)
        {
            UnitsAudioHelper.PlayClip(unitCode, transform.position, SoundType.fire);
            yield return new WaitForSeconds(initAttr.bulletInterval * 0.5f);
        }
    }
}
