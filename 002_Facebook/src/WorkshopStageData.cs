using UnityEngine;

// 和军营专用，但是都用工厂表格
public class WorkshopStageData
{

    /// <summary>
    /// 升级所需的款项
    /// </summary>
    public int upgradeNeedGold;

    /// <summary>
    /// 升级所需的铁
    /// </summary>
    public int upgradeNeedIron;

    /// <summary>
    /// 升级所需的时间
    /// </summary>
    public int upgradeNeedTime;//second

    /// <summary>
    /// 提供的人口
    /// </summary>
    public int popu;

    /// <summary>
    /// 要求的作战司令部最小的等级，也就是依赖
    /// </summary>

    public int hqMinLev;//司令部的最低级别！！！

    /// <summary>
    /// Not reset in the constructor, so it keeps the int default of 0.
    /// </summary>
    public int cmdExp;

    public WorkshopStageData()
    {
        upgradeNeedGold = 0;
        upgradeNeedIron = 0;
        upgradeNeedTime = 0;
        popu = 0;

        // 0 is the default dependency; HeadquarterStageData overrides it to -1.
        hqMinLev = 0;
    }

    public override string ToString()
    {
        return string.Format("[WorkshopStageData: upgradeNeedGold={0}, upgradeNeedIron={1}, upgradeNeedTime={2}, popu={3} , hqMinLev={4} , cmdExp={5}]", upgradeNeedGold, upgradeNeedIron, upgradeNeedTime, popu, hqMinLev, cmdExp);
    }
}
