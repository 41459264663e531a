/*
 * Default fighter attack: rockets start 168 units behind the target in the facing direction. Each
 * shot steps 21 units in x and alternates 10.5 above and below the target line, one rocket every
 * 0.05 seconds.
 */
using UnityEngine;
using System.Collections;

public class FighterAircraft : GeneralAircraft
{
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        float deltaY = 10.5f;//火箭弹的偏移量
        float oriY = targetPoint.y;
        Vector3 tarPos;
        if (FaceDirection == UnitDirection.RIGHT)
        {
            tarPos = targetPoint - new Vector3(168.0f, 0, 0);
        }
        else
        {
            tarPos = targetPoint + new Vector3(168.0f, 0, 0);
        }
        int bulletCnt = initAttr.bulletNum;
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.fire);
        for (int i = 0; i < bulletCnt; ++i)
        {
            tarPos.y = deltaY + oriY;
            // The step is negated when the unit is not isA and negated again when the local battle
            // site is Right, so its sign depends on side and local site, not on facing. Facing
            // right with a positive step, the eighth rocket lands exactly on x (−168 + 8·21 = 0).
            float deltaX = 21;//火箭弹的偏移量

            if (!isA)
            {
                deltaX = -deltaX;
            }

            if (BattleManager.Inst.LocalBattleSite == BattleSite.Right)
            {
                deltaX = -deltaX;
            }

            tarPos.x += deltaX;


            BulletMgr2D.instance.MakeSuperBullet(DataUtil.GetVisableZ(transform.position), DataUtil.GetVisableZ(tarPos), attackerInfo);
            deltaY = -deltaY;
            UnitsAudioHelper.PlayClip(unitCode, tarPos, SoundType.fire);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
