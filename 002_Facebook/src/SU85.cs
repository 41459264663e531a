using UnityEngine;

/// <summary>
/// 苏系车辆 III级 SU-85驱逐坦克
/// </summary>
public class SU85 : U2Tank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "pao";
    }
}
