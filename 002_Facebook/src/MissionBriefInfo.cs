using UnityEngine;

/// <summary>
/// 任务的简易信息
/// </summary>
public class MissionBriefInfo
{
    /// <summary>
    /// 任务唯一标识符
    /// </summary>
    public string missionID;

    /// <summary>
    /// 任务对应玩家所在的city中冲上来的 当前任务等级
    /// 用于 WAVE初始化
    /// </summary>
    public int missionLevel;
    public CityType cityType;

    public bool IsValid
    {
        get
        {
            // A null or empty missionID marks the mission as invalid.
            return !string.IsNullOrEmpty(missionID);
        }
    }
    public override string ToString()
    {
        return string.Format("[MissionBriefInfo: missionID={0}, missionLevel={1}]", missionID, missionLevel);
    }
}
