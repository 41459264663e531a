/*
 * Workshop stage data extended with gold and iron capacities for a headquarters level. The base
 * constructor runs first, and this constructor then zeroes both capacities and changes hqMinLev
 * from the base's 0 to -1.
 */
using UnityEngine;

/// <summary>
/// 和作战司令部表格对应
/// </summary>
public class HeadquarterStageData : WorkshopStageData
{
    /// <summary>
    /// 高科技的存放量
    /// </summary>
    public int goldCapacity;

    /// <summary>
    /// 钢铁的存放量
    /// </summary>
    public int ironCapacity;

    public HeadquarterStageData()
    {
        goldCapacity = 0;
        ironCapacity = 0;

        hqMinLev = -1;
    }

    public override string ToString()
    {
        return string.Format("[WorkshopStageData: upgradeNeedGold={0}, upgradeNeedIron={1}, upgradeNeedTime={2}, popu={3}, goldCapacity={4}, ironCapacity={5}, cmdExp={6}]", upgradeNeedGold, upgradeNeedIron, upgradeNeedTime, popu, goldCapacity, ironCapacity, cmdExp);
    }
}
