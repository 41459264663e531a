/*
 * Fires a salvo from one fire position at a single randomly picked target, with a muzzle flash and
 * a fire animation for each shot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 德系车辆 2级 sdkfz蝎式坦克
/// </summary>
public class SDKFZ : SimpleTank {
    protected override string GetGunTransName() {
        return "gun";
    }
    protected override void GunFire() {
        // No flash is made unless the muzzle is within a 50 margin of the screen. The flash is
        // placed 3 units closer on z and mirrored for the right-side army.
        if (!ScreenInformation.BattlefieldScreen.IsPointVisable(myFirePos.position,50)){return;}
        PackedSprite ps = ExplosionManager.instance.MakeExpEffect(ExplosionType.Z1FIRE, myFirePos.position - new Vector3(0, 0, 3), Quaternion.identity, 1);
        if (ps != null && BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right) {
            ps.transform.Rotate(0, 180, 0);
        }
    }
    protected override IEnumerator _Fire(int _fireCoroutineID) {
        // The target is picked once per salvo. The sound plays once, and then one bullet per
        // interval is fired, with index i, until the count runs out or the state, coroutine ID or
        // target changes.
        BasicUnit target = GetRandomTarget();
        firstShoot = false;
        attackerInfo.isCRI = IsCRI();
        UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
        for (int i = 0; i < initAttr.bulletNum; ++i) {
            if (curState != UnitState.Attack || fireCoroutineID != _fireCoroutineID || target == null) {
                break;
            }
            Vector3 expPoint = target.transform.position;
            expPoint = DataUtil.GetSuitablePos(expPoint);
            if (myFirePos != null) {
                BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(expPoint), attackerInfo, target, i);
                GunFire();
            }
            // Resets the fire animation to time 0 so that every shot replays it from the start.
            _anim["fire"].time = 0f;
            _anim.Play("fire");
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
}
