using UnityEngine;

/// <summary>
/// 美系车辆 III级 T95突击炮
/// </summary>
public class T95 : SimpleTank {
    /// <summary>
    /// Returns the sprite name used as this tank's gun.
    /// </summary>
    protected override string GetGunTransName() {
        return "T95_paoguan";
    }
}
