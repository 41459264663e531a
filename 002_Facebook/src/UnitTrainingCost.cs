/*
 * Gold and time cost of training a unit, set through the constructor; ToString labels it
 * LevelUpCost.
 */
using UnityEngine;

/// <summary>
/// 训练花费
/// </summary>
public class UnitTrainingCost {
    public int gold;

    // 单位训练的时间(一次建造，或一次补充人口一排花费)
    public int time;

    public UnitTrainingCost(int gold, int time) {
        this.gold = gold;
        this.time = time;
    }

    public override string ToString() {
        return string.Format("[LevelUpCost: gold={0}, time={1}]", gold, time);
    }
}
