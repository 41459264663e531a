/*
 * Tank that chooses its gun's animation state when an attack starts.
 */
using UnityEngine;

/// <summary>
/// 德系车辆 II级 三号突击炮
/// </summary>
public class SturmpanzerVI9 : GunRotatableTank {
    protected override string GetGunTransName() {
        return "paoguan";
    }
    public override void StartAttack(BasicUnit _tar) {
        // Stopping coroutines cancels any running salvo. A ready gun stays as it is, a gun
        // lowering reverses back to ready, and any other state except fire plays ready. Only the
        // last path also sets the fire animation to clamp.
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
}
