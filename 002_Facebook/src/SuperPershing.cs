using UnityEngine;

/// <summary>
/// 美系车辆 IV级 超级巴顿
/// </summary>
public class SuperPershing : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "super_paoguan";
    }
}
