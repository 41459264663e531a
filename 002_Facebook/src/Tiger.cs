using UnityEngine;

/// <summary>
/// 德系车辆 III级 虎式
/// </summary>
public class Tiger : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "gun";
    }
}
