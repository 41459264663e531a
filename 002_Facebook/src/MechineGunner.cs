/*
 * Machine gunner: each burst shot plays the fire animation and sound. Halfway through the
 * animation it shows a muzzle flash and fires a spark bullet at the target, passing the shot
 * index.
 */
using UnityEngine;
using System.Collections;

public class MechineGunner : General_Soldier_2D
{
    protected override string GetGunTransName()
    {
        return "gun";
    }

    protected override void Fire(BasicUnit _target)
    {
        // Fire is ignored during the first fixedAPT seconds after any state change, for example
        // just after entering Attack.
        if (Time.time - lastEnterStateTime < fixedAPT)
            return;
        lastAttackTime = Time.time;
        // A new id cancels an older burst at that burst's next loop check.
        fireCoroutineID++;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        // One critical roll covers the whole burst.
        attackerInfo.isCRI = IsCRI();
        
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            if (fireCoroutineID != _fireCoroutineID)
                break;

            if (target == null || curState != UnitState.Attack)
                break;

            float animLen = animController.Fire();

            StartCoroutine(_FireEffect(animLen*0.5f,attackerInfo,i));
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }

    IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo, int _idx)
    {
        yield return new WaitForSeconds(_delay);

        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 expPoint = myFirePos.position;
            Vector3 tarPoint = target.transform.position;

            // GetSuitablePos adjusts the muzzle point before both the flash and the bullet use it.
            expPoint = DataUtil.GetSuitablePos(expPoint);

            PackedSprite spr = ExplosionManager.instance.MakeExpEffect(ExplosionType.Z1FIRE, expPoint, Quaternion.identity, 1f);

            if (spr != null)
            {
                // Units on the Right battle site get the flash mirrored by a 180° turn about y.
                if (BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right)
                {
                    spr.transform.Rotate(0, 180, 0);
                }
            }

            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(expPoint), DataUtil.GetVisableZ(tarPoint), attackerInfo,target, _idx);
        }
    }
}
