using UnityEngine;

/// <summary>
/// 美系车辆 III级 斯图尔特
/// </summary>
public class Stuart : FireTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "Stuart_paota";
    }
}
