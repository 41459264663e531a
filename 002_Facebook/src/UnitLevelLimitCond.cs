using UnityEngine;

/// <summary>
/// 单位升级对作战司令部的需求
/// </summary>
public class UnitLevelLimitCond {

    /// <summary>
    /// 单位编号
    /// </summary>
    public string unitShortCode;

    /// <summary>
    /// 要求的最大升级等级
    /// </summary>
    public int unitMaxLevel;

    /// <summary>
    /// 作战司令部等级要求
    /// </summary>
    public int workshopLevel;

    /// <summary>
    /// 对应作战单位类型
    /// </summary>
    public WorkshopType workshopType;

    /// <summary>
    /// Plain config record; formatting is for logging only.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[UnitLevelLimitCond: unitShortCode={0}, unitMaxLevel={1}, workshopLevel={2}, workshopType={3}]", unitShortCode, unitMaxLevel, workshopLevel, workshopType);
    }
}
