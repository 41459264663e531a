using UnityEngine;

/// <summary>
/// 苏系车辆 IV级 T-35
/// </summary>
public class T35 : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "pao";
    }
}
