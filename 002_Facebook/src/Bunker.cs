/*
 * Runs a two-gun defensive bunker that faces one side, aims the active gun and fires paired
 * bullets. ResetFaceDir has to run before the idle, attack and fire methods, because they use
 * curGunAnim and the current fire positions it sets. Each frame, AttackProgress chooses between
 * retargeting and calling Fire. Fire starts the _Fire coroutine. The sparkingBullet flag is true
 * while a salvo runs, and it keeps the bunker from dropping or switching its target until the
 * salvo ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Bunker : DefenseUnit {
    public Transform leftFirePos;
    public Transform leftFirePos2;
    public Transform rightFirePos;
    public Transform rightFirePos2;
    Transform curFirePos;
    Transform curFirePos2;
    bool faceLeft = false;
    public BunkerAnim leftGunAnim;
    public BunkerAnim rightGunAnim;
    BunkerAnim curGunAnim;
    bool sparkingBullet = false;

    /// <summary>
    /// NONE is rejected with an error and changes nothing. Any other direction shows only the gun
    /// on that side and points both fire positions at it; any value other than LEFT counts as
    /// right.
    /// </summary>
    public override void ResetFaceDir(UnitDirection _faceDir) {
        if (_faceDir == UnitDirection.NONE) {
            MyDebug.Debug.LogError("Do not set init move direction ! You need not do this any more!");
            return;
        }
        faceDirection = _faceDir;
        faceLeft = (faceDirection == UnitDirection.LEFT);
        leftGunAnim.Hide(!faceLeft);
        rightGunAnim.Hide(faceLeft);
        curFirePos = faceLeft ? leftFirePos : rightFirePos;
        curFirePos2 = faceLeft ? leftFirePos2 : rightFirePos2;
        curGunAnim = faceLeft ? leftGunAnim : rightGunAnim;
        curGunAnim.SetIdle(true);
    }

    protected override UnitDirection GetFaceDirection() {
        return faceDirection;
    }

    /// <summary>
    /// Each loop pass fires up to two bullets, one from each current fire position, for bulletNum/2
    /// passes. For example, bulletNum 6 gives 3 passes and up to 6 bullets, while bulletNum 1 gives
    /// 0 passes and no bullets.
    /// </summary>
    protected override IEnumerator _Fire(int _fireCoroutineID) {
        attackerInfo.isCRI = IsCRI();
        bool isPlayedAudio = false;
        // A coin flip chosen once per salvo decides which of the two fire positions gets index i
        // and which gets i + 1.
        bool choose1 = UnityEngine.Random.Range(0, 100) < 50;
        int bulletIdx = 0;
        sparkingBullet = true;
        // If the target leaves attack range during the salvo, later shots keep aiming at its last
        // in-range position.
        Vector3 tarPoint = (target == null) ? Vector3.zero : DataUtil.GetSuitablePos(target.transform.position);
        for (int i = 0; i < (initAttr.bulletNum / 2); ++i) {
            // A mismatched ID means a newer Fire call has started another salvo, so this one
            // stops.
            if (fireCoroutineID != _fireCoroutineID || target == null || curState != UnitState.Attack) {
                break;
            }
            // This call also refreshes lastConfirmTargetTime, which delays the range check in
            // AttackProgress.
            if (IsTargetInAttackRange(target)) {
                tarPoint = DataUtil.GetSuitablePos(target.transform.position);
            }
            if (ScreenInformation.BattlefieldScreen.IsPointVisable(_transform.position, 120f)) {
                curGunAnim.FireAnim();
            }
            if (curFirePos != null) {
                bulletIdx = choose1 ? i : i + 1;
                BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(curFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, bulletIdx);
            }
            if (curFirePos2 != null) {
                bulletIdx = choose1 ? i + 1 : i;
                BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(curFirePos2.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, bulletIdx);
            }
            // The fire sound plays once per salvo, not once per shot.
            if (!isPlayedAudio) {
                isPlayedAudio = true;
                UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            }
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
        sparkingBullet = false;
    }

    void GunAimTarget() {
        if (target != null) {
            curGunAnim.AimTarget(target.transform.position);
        }
    }

    public override void StartIdle() {
        PreEnterIdle();
        ResetDefaultMoveDir();
        curGunAnim.SetIdle(true);
    }

    /// <summary>
    /// A non-null target goes straight into attack. Units flagged isONA never leave idle this way.
    /// </summary>
    public override void IdleProgress() {
        if (isONA) {
            return;
        }
        if (target != null) {
            StartAttack(target);
        } else {
            return;
        }
    }

    public override void EndIdle() {
        curGunAnim.SetIdle(false);
    }

    public override void StartAttack(BasicUnit _tar) {
        PreEnterAttack(_tar);
        // Clears the flag in case a salvo coroutine ended without reaching its own reset, which
        // would otherwise block retargeting.
        sparkingBullet = false;
    }

    /// <summary>
    /// While a salvo runs, both retargeting branches are skipped and the third branch fires. The
    /// range check also runs at most once per confirmTargetInterval, and it is skipped for isONA
    /// units. The gun keeps aiming on every frame, whichever branch runs.
    /// </summary>
    public override void AttackProgress() {
        if (!sparkingBullet && IsTargetDestroy()) {
            TarDestroyWhenAtk();
        } else if (!isONA && !sparkingBullet && Time.time - lastConfirmTargetTime > EtceteraValue.confirmTargetInterval && !IsTargetInAttackRange(target)) {
            TarOutAtkRangeWhenAtk();
        } else if (Time.time - lastAttackTime > attackInterval) {
            Fire(target);
        }
        GunAimTarget();
    }

    public override void EndAttack() {
        target = null;
    }

    /// <summary>
    /// Death completes within this call: the sound and event fire, an explosion plays only if the
    /// bunker is within a 200 margin of the screen, and then EndDie runs at once, which leaves
    /// DieProgress empty.
    /// </summary>
    public override void StartDie() {
        PreEnterDie();
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);
        Messenger<string, bool>.Broadcast("TowerDeadEvent", gameObject.name, IsA);//要塞死亡发出事件
        float expScale = ExplosionManager.instance.GetWeaponScale(unitCode);
        if (ScreenInformation.BattlefieldScreen.IsPointVisable(_transform.position, 200f)) {//在屏幕里的单位才需要播放死亡特效;
            ExplosionManager.instance.MakeExpEffect(ExplosionType.BZB, _transform.position + Vector3.back, _transform.rotation, expScale);
        }
        EndDie();
    }

    public override void DieProgress() {
    }

    public override void EndDie() {
        PreExitDie();
    }
}
