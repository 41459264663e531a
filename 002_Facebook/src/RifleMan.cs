/*
 * Firing cycle shared by the soldiers derived from RifleMan. Fire starts a burst coroutine keyed
 * by an id, and each shot plays the fire animation and sound and runs _FireEffect with no delay.
 * _FireEffect shows a muzzle flash when on screen and fires a spark bullet. Subclasses replace
 * _FireEffect to change what a shot produces.
 */
using UnityEngine;
using System.Collections;

public class RifleMan : General_Soldier_2D
{
    protected override string GetGunTransName()
    {
        return "gun";
    }

    protected override void Fire(BasicUnit _target)
    {
        // Shots are blocked until fixedAPT seconds after the unit entered its current state.
        if (Time.time - lastEnterStateTime < fixedAPT)
            return;
        lastAttackTime = Time.time;
        // Raising the id makes a still-running earlier burst stop at its next check.
        fireCoroutineID++;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        // The critical roll is made once per burst, not once per shot.
        attackerInfo.isCRI = IsCRI();
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            if (fireCoroutineID != _fireCoroutineID)
                break;

            if (target == null || curState != UnitState.Attack)
                break;

            animController.Fire();
            // The zero delay means the effect is not tied to animation length, so the return value
            // of Fire on the animation controller is not used.
            StartCoroutine(_FireEffect(0f, attackerInfo, i));
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }

    protected virtual IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo, int _idx)
    {
        yield return new WaitForSeconds(_delay);

        // The unit may have died or lost its target before this runs, so all three conditions are
        // checked again.
        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 expPoint = myFirePos.position;
            Vector3 tarPoint = target.transform.position;

            expPoint = DataUtil.GetSuitablePos(expPoint);

			//精度降到12, 大约可视区域-2
			if(ScreenInformation.BattlefieldScreen.IsPointVisable(expPoint, 12f))
			{
				PackedSprite spr = ExplosionManager.instance.MakeExpEffect(ExplosionType.GUNFIRE, expPoint, Quaternion.identity, 1f);
			
				if (spr != null)
				{
                    if (BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right)
                {
                    spr.transform.Rotate(0, 180, 0);
                }
            }
            }

            // The bullet is fired whether or not the flash was shown, and it starts from the raw
            // fire position rather than the adjusted point.
            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, _idx);
        }
    }
}
