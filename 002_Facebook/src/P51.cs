/*
 * A fighter that strafes. Bullets start 168 units short of the target point on the side it faces
 * and step 21 units along x per bullet. Each bullet lands at a random height from 31.5 below to
 * 29.4 above the point, since the integer range excludes 15. Bullets are fired every 0.07 seconds.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// P51
/// </summary>
public class P51 : FighterAircraft
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        float deltaY = 10.5f;
        float oriY = targetPoint.y;
        Vector3 tarPos;
        if (FaceDirection == UnitDirection.RIGHT)
        {
            tarPos = targetPoint - new Vector3(168, 0, 0);
        }
        else
        {
            tarPos = targetPoint + new Vector3(168, 0, 0);
        }

        int bulletCnt = initAttr.bulletNum;
        for (int i = 0; i < bulletCnt; ++i)
        {
            tarPos.y = UnityEngine.Random.Range(-15, 15) * 2.1f + oriY;
            float deltaX = 21;
            if (!isA) deltaX = -deltaX;
            // The x step flips once for side B and again when the local battle site is Right, so
            // when both apply the flips cancel out.
            if (BattleManager.Inst.LocalBattleSite == BattleSite.Right) deltaX = -deltaX;
            tarPos.x += deltaX;
            BulletMgr2D.instance.MakeSuperBullet(DataUtil.GetVisableZ(transform.position), DataUtil.GetVisableZ(tarPos), attackerInfo);
            deltaY = -deltaY;

            UnitsAudioHelper.PlayClip(unitCode, tarPos, SoundType.fire);
            yield return new WaitForSeconds(0.07f);
        }
    }
}
