/*
 * Tank that updates its shovel bone from its sweepMine count, as Sherman does, but only when the
 * model has that bone.
 */
using UnityEngine;

/// <summary>
/// 苏系车辆 III级 T34
/// </summary>
public class T34 : SimpleTank {
    protected override string GetGunTransName() {
        return "pao";
    }
    protected override void Start() {
        base.Start();
        if (enabled) {
            RefreshShovel();
        }
    }
    public override int TriggerMine() {
        int ret = base.TriggerMine();
        RefreshShovel();
        return ret;
    }
    private void RefreshShovel() {
        bool isShow = sweepMine < 1;
        // Models without a "chanzi" bone are skipped.
        if (_anim.GetBoneTransform("chanzi") != null) {
            _anim.HideBone("chanzi", isShow);
        }
    }
}
