using UnityEngine;

/// <summary>
/// 苏系车辆 II级 T28-坦克歼击车
/// </summary>
public class T28 : FireTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "che-shen";
    }
}
