/*
 * A gun-rotating unit that drives its ready, stand, run and fire clips by hand through animState.
 * StartAttack raises the gun. AttackProgress checks for target loss and range, then fires once
 * attackInterval has passed. Each _Fire shot starts a _FireEffect coroutine that spawns the spark
 * bullet, the sound and the muzzle effects. StartIdle and StartMove lower the gun by playing ready
 * backward from its current time.
 */
using UnityEngine;
using System.Collections;

public class MorserKarl : GunRotatableTank 
{
    protected override string GetGunTransName() 
    {
        return "gun01";
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        // A random target is picked once per burst, and this local hides the target field for the
        // rest of the coroutine.
        BasicUnit target = GetRandomTarget();
        attackerInfo.isCRI = IsCRI();
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            if (fireCoroutineID != _fireCoroutineID || target == null || curState != UnitState.Attack) { break; }
            Vector3 expPoint = target.transform.position;
            expPoint = DataUtil.GetSuitablePos(expPoint);
            _anim["fire"].time = 0;
            AnimationPlay("fire");
            StartCoroutine(_FireEffect(0.0f, expPoint, i));		//延迟粒子特效
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }

    protected virtual IEnumerator _FireEffect(float _delay, Vector3 _tarPoint, int _idx)
    {
        // The effect re-reads attackTarget, so when one exists the bullet goes to its current,
        // adjusted position instead of the point passed in.
        BasicUnit target = attackTarget;
        yield return new WaitForSeconds(_delay);
        if (target != null)
        {
            _tarPoint = target.transform.position;
            _tarPoint = DataUtil.GetSuitablePos(_tarPoint);
        }
        // Nothing spawns unless the fire clip is still playing, so a pending effect does nothing
        // after the clip has been stopped.
        if (myFirePos != null && _anim.IsPlaying("fire"))
        {
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(_tarPoint), attackerInfo, target, _idx);
            GunFire(myFirePos);
        }
    }

    public override void StartIdle()
    {
        StopAllCoroutines();
        PreEnterIdle();
        ResetDefaultMoveDir();
        // If the gun is up, ready plays backward from its current time, and that time is also
        // passed to StartIdle_delay; otherwise stand loops.
        if (animState == AnimState.ready)
        {
            _anim["ready"].time = GetCurReadyAnimTime();
            _anim["ready"].speed = -1;
            AnimationPlay("ready");
            StartCoroutine(this.StartIdle_delay(_anim["ready"].time));
        }
        else
        {
            _anim["stand"].wrapMode = WrapMode.Loop;
            AnimationCrossFade("stand");
        }
    }

    public override void StartAttack(BasicUnit _tar)
    {
        StopAllCoroutines();
        PreEnterAttack(_tar);
        // A raised gun keeps playing ready forward, a lowering one is turned forward and
        // cross-faded, and any state except fire starts ready.
        if (animState == AnimState.ready)
        {
            _anim["ready"].speed = 1;
            return;
        }
        else if (animState == AnimState.readyReverse)
        {
            _anim["ready"].speed = 1;
            AnimationCrossFade("ready");
            return;
        }
        else if (animState != AnimState.fire)
        {
            _anim["ready"].speed = 1;
            AnimationPlay("ready");
        }
        // ClampForever holds the last fire frame, which lets AttackProgress see when the clip time
        // runs past its length.
        _anim["fire"].wrapMode = WrapMode.ClampForever;
    }

    public override void StartMove()
    {
        PreEnterMove();
        if (animState == AnimState.ready)
        {
            _anim["ready"].time = GetCurReadyAnimTime();
            _anim["ready"].speed = -1;
            AnimationPlay("ready");
        }
        if (_anim.IsPlaying("stand"))
        {
            _anim.Stop("stand");
        }
        AnimationCrossFade("run");
        if (moveComponent != null)
        {
            moveComponent.StartMove();
        }
    }

    public override void AttackProgress()
    {
        if (IsTargetDestroy())
        {
            TarDestroyWhenAtk();
            return;
        }

        // Range is rechecked only every confirmTargetInterval seconds, and never when isONA is
        // set.
        if (!isONA && Time.time - lastConfirmTargetTime > EtceteraValue.confirmTargetInterval)
        {
            if (!IsTargetInAttackRange(target))
            {
                TarOutAtkRangeWhenAtk();
                return;
            }
        }
        if (Time.time - lastAttackTime > attackInterval)
        {
            Fire(target);
        }
        else
        {
            // Between shots, a fire clip that has run past its end returns to the ready pose.
            if (_anim["fire"].time > _anim["fire"].length) AnimationPlay("ready");
        }
    }

    protected void GunFire(Transform firePos) 
    {
        if (!ScreenInformation.BattlefieldScreen.IsPointVisable(firePos.position, 50))
        {
            return;
        }
        ExplosionManager.instance.TankFireSmoke(firePos.position, isA);
        PackedSprite _applySprite = ExplosionManager.instance.MakeExpEffect(ExplosionType.TANKFIRE, firePos.position - new Vector3(0,0,1), Quaternion.Euler(new Vector3(0, 0, 35)), 1);
        if (_applySprite != null && 
            BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right)
        {
            _applySprite.transform.Rotate(0, 180, 0, Space.World);
        }
    }
}
