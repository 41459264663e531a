using UnityEngine;

/// <summary>
/// 苏系车辆 I级 T-26
/// </summary>
public class T26 : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "pao";
    }
}
