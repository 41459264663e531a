/*
 * Tank that updates its shovel bone from its sweepMine count after Start, if the tank is enabled,
 * and after each TriggerMine.
 */
using UnityEngine;

/// <summary>
/// 美系车辆 II级 谢尔曼
/// </summary>
public class Sherman : SimpleTank {
    protected override string GetGunTransName() {
        return "sherman_paoguan";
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
        // The value passed is true while sweepMine is below 1.
        bool isShow = sweepMine < 1;
        _anim.HideBone("chanzi", isShow);
    }
}
