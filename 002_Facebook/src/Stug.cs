using UnityEngine;

/// <summary>
/// 德系车辆 II级 斯图格
/// </summary>
public class Stug : FireTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "cheshen";
    }
}
