using UnityEngine;

/// <summary>
/// 苏系车辆 IV级 IS-3大坦克
/// </summary>
public class IS3 : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "gun";
    }
}
