/*
 * Truck with three launch points that schedules a whole salvo at once. Each shot runs as its own
 * delayed coroutine timed to frames of the fire animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 德系车辆 III级 军用卡车
/// </summary>
public class Wurfrahmen : GunRotatableTank {
    public Transform firePos1;
    public Transform firePos2;
    public Transform firePos3;
	/// <summary>
	/// Each fire position is attached to its gun sprite with zero local rotation and is moved to z
	/// = 0, so shots follow the gun's movement.
	/// </summary>
	protected override void ManagerFirePos() {
		firePos1.parent = _anim.GetSpriteTransform("gun");
		firePos2.parent = _anim.GetSpriteTransform("gun_01");
		firePos3.parent = _anim.GetSpriteTransform("gun_02");
		firePos1.localRotation = Quaternion.identity;
		firePos2.localRotation = Quaternion.identity;
		firePos3.localRotation = Quaternion.identity;
		firePos1.position -= new Vector3(0, 0, firePos1.position.z);
		firePos2.position -= new Vector3(0, 0, firePos2.position.z);
		firePos3.position -= new Vector3(0, 0, firePos3.position.z);
	}

    /// <summary>
    /// The loop does not yield, so every shot is scheduled in the same frame. The counter cycles 1,
    /// 2, 0, which maps to firePos1 after 1 frame, firePos2 after 3 frames and firePos3 after 5
    /// frames. At 30 fps these are about 0.033, 0.1 and 0.167 s. Every third bullet repeats the
    /// same launch point and delay.
    /// </summary>
    protected override IEnumerator _Fire(int _fireCoroutineID) {
        BasicUnit target = GetRandomTarget();
        attackerInfo.isCRI = IsCRI();
        float animFrameTime = 1.0f / _anim["fire"].fps;
        int temp = 0;
        _anim["fire"].time = 0f;
        AnimationPlay("fire");
        for (int i = 0; i < initAttr.bulletNum; ++i) {
            if (fireCoroutineID != _fireCoroutineID || target == null || curState != UnitState.Attack) {
                break;
            }
            temp++;
            temp %= 3;
            if (temp == 0) {
				StartCoroutine(_FireEffect(animFrameTime * 5, firePos3, i));
            } else if (temp == 1) {
				StartCoroutine(_FireEffect(animFrameTime * 1, firePos1, i));
            } else {
				StartCoroutine(_FireEffect(animFrameTime * 3, firePos2, i));
            }
        }
        yield return null;
    }
    IEnumerator _FireEffect(float _delay, Transform _firePos, int _idx) {
        // The target is read from attackTarget when this coroutine begins, not from the target
        // local to _Fire.
        BasicUnit target = attackTarget;
        yield return new WaitForSeconds(_delay);
        // A shot is dropped if the fire animation has stopped by the end of the delay. Surviving
        // shots land within a random 75-unit circle around the target, and each one plays the fire
        // sound.
        if (target != null && _firePos != null && _anim.IsPlaying("fire")) {
            Vector3 tarPoint = target.transform.position;
            Vector2 randomArea = Random.insideUnitCircle * 75f;
            tarPoint.y += randomArea.y;
            tarPoint.x += randomArea.x;
            tarPoint = DataUtil.GetSuitablePos(tarPoint);
            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(_firePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, _idx);
            GunFire(_firePos);
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
        }
    }
    public override void StartAttack(BasicUnit _tar) {
        // Stopping all coroutines also cancels any scheduled shots that have not fired yet. The
        // animation branches match SturmpanzerVI9's.
        StopAllCoroutines();
        PreEnterAttack(_tar);
        if (animState == AnimState.ready) {
            _anim["ready"].speed = 1;
            return;
        } else if (animState == AnimState.readyReverse) {
            _anim["ready"].speed = 1;
            AnimationCrossFade("ready");
            return;
        } else if (animState != AnimState.fire) {
            _anim["ready"].speed = 1;
            AnimationPlay("ready");
        }
        _anim["fire"].wrapMode = WrapMode.ClampForever;
    }
    /// <summary>
    /// Smoke and a flash tilted 45 degrees are made only if the point is within a 50 margin of the
    /// screen. For the right-side army, the flash is mirrored around the world y axis.
    /// </summary>
    protected void GunFire(Transform firePos) {
        if (!ScreenInformation.BattlefieldScreen.IsPointVisable(firePos.position, 50))
        {
            return;
        }
        ExplosionManager.instance.TankFireSmoke(firePos.position, isA);
        PackedSprite ps = ExplosionManager.instance.MakeExpEffect(ExplosionType.TANKFIRE, firePos.position - new Vector3(0, 0, 1), Quaternion.Euler(new Vector3(0, 0, 45)), 1f);
        if (ps != null && BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right) {
            ps.transform.Rotate(0, 180, 0, Space.World);
        }
    }
}
