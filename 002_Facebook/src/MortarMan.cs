/*
 * Mortar soldier: each burst shot plays the fire animation. 20% of the way into it, the fire sound
 * plays and a spark bullet is sent from the fire position to the target, indexed by shot.
 */
using UnityEngine;
using System.Collections;

public class MortarMan : General_Soldier_2D
{
    protected override string GetGunTransName()
    {
        return "gun";
    }

    protected override void Fire(BasicUnit _target)
    {
        // No shot is fired until fixedAPT seconds have passed since the last state entry.
        if (Time.time - lastEnterStateTime < fixedAPT)
            return;
        lastAttackTime = Time.time;
        // The incremented id lets an older burst detect that it has been replaced.
        fireCoroutineID++;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        // A single critical roll applies to every shell in this burst.
        attackerInfo.isCRI = IsCRI();
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            if (fireCoroutineID != _fireCoroutineID)
                break;

            if (target == null || curState != UnitState.Attack)
                break;

            float animLen = animController.Fire();
            StartCoroutine(_FireEffect(animLen*0.2f,attackerInfo, i));
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }

    IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo, int _idx)
    {
        yield return new WaitForSeconds(_delay);

        // The state, animation and target are checked again because they may have changed during
        // the delay.
        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 tarPoint = target.transform.position;

            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo,target,_idx);
        }
    }
}
