/*
 * Gold, iron and time cost of an upgrade, plus expAdd; ToString prints them under the LevelUpCost
 * label.
 */
using UnityEngine;

/// <summary>
/// 单位升级所需花费
/// </summary>
public class UnitUpgradeCost {
    public int gold;
    public int iron;

    // 单位升级的时间(一次建造，或一次补充人口一排花费)
    public int time;

    // 当单位的等级提升1时，作战司令部中部队的熟练度提高量
    public int expAdd;

    /// <summary>
    /// All four parameters are ints in the order gold, iron, time, expAdd, so swapping arguments
    /// still compiles.
    /// </summary>
    public UnitUpgradeCost(int gold, int iron, int time, int expAdd) {
        this.gold = gold;
        this.iron = iron;
        this.time = time;
        this.expAdd = expAdd;
    }

    public override string ToString() {
        return string.Format("[LevelUpCost: gold={0}, iron={1}, time={2}, expAdd={3}]", gold, iron, time, expAdd);
    }
}
