/*
 * A bomber that drops small bombs along a line starting 84 units before its target point, one
 * every 0.1 seconds. Each bomb steps 31.5 units in x and gets a random y offset of up to 31.5
 * units either way, and all of them share the same critical-hit roll.
 */
using System.Collections;
using UnityEngine;

public class SB2U : BomberAircraft
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        Vector3 tarPos;
        if (FaceDirection == UnitDirection.RIGHT)
        {
            tarPos = targetPoint - new Vector3(84f, 0, 0);
        }
        else
        {
            tarPos = targetPoint + new Vector3(84f, 0, 0);
        }
        int bulletCnt = initAttr.bulletNum;
        float sign = (FaceDirection == UnitDirection.RIGHT ? 1 : -1);
        attackerInfo.isCRI = IsCRI();
        for (int i = 0; i < bulletCnt; ++i)
        {
            tarPos.y = targetPoint.y + UnityEngine.Random.Range(-31.499998f, 31.499998f);
            float deltaX = 31.499998f;
            if (!isA) deltaX = -deltaX;
            if (BattleManager.Inst.LocalBattleSite == BattleSite.Right) deltaX = -deltaX;
            tarPos.x += deltaX;
            // Each aim point is pulled a further 50 units back toward the approach side:
            // subtracted when facing right, added when facing left.
            BulletMgr2D.instance.MakeLittleBomb(DataUtil.GetVisableZ(transform.position), DataUtil.GetVisableZ(tarPos - new Vector3(sign * 50, 0, 0)), attackerInfo);

            yield return new WaitForSeconds(0.1f);
        }
    }
}
