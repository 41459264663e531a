/*
 * Grenade-throwing soldier: Fire starts a burst coroutine, and each shot plays the fire animation
 * and throws a grenade at the target's adjusted position 30% of the way into that animation. The
 * burst stops early when the target is lost, the unit leaves Attack, or a newer burst starts.
 */
using UnityEngine;
using System.Collections;

public class Fragger : General_Soldier_2D
{
    protected override string GetGunTransName()
    {
        return "gun";
    }

    protected override void  Fire(BasicUnit _target)
    {
        // No shot is fired until fixedAPT seconds have passed since the unit entered its current
        // state.
        if (Time.time - lastEnterStateTime < fixedAPT)
            return;
        lastAttackTime = Time.time;
        // Bumping the id makes any older burst see a mismatch and stop at its next shot.
        fireCoroutineID++;
        StartCoroutine(_Fire(fireCoroutineID));
        
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        // The critical roll is made once and shared by every grenade in the burst.
        attackerInfo.isCRI = IsCRI();
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            if (fireCoroutineID != _fireCoroutineID)
                break;

            if (target == null || curState != UnitState.Attack)
                break;

            float animLen = animController.Fire();
            StartCoroutine(_FireEffect(animLen*0.3f,attackerInfo));
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }

    protected virtual IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo)
    {
        yield return new WaitForSeconds(_delay);

        // The conditions are checked again after the delay because the unit may have died or lost
        // its target meanwhile.
        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 tarPoint = target.transform.position;
            tarPoint = DataUtil.GetSuitablePos(tarPoint);

            BulletMgr2D.instance.ThrowGrenade(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo);
        }
    }
}
