/*
 * Describes enemy waves. A WaveNode is one enemy by short code and level, and a WaveData groups
 * the nodes that appear within waveTime. A new WaveData starts with an empty list and waveTime
 * 999999, so IsEmpty stays true until nodes are added.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 波次节点信息，在任务中一个敌方单位的信息
/// </summary>
public class WaveNode {
    public string unitShortCode;
    public int unitLevel;

    public override string ToString() {
        return string.Format("[WaveNode: unitShortCode={0}, unitLevel={1}]", unitShortCode, unitLevel);
    }
}

/// <summary>
/// 在一个时段出现的敌人
/// </summary>
public class WaveData {
    public List<WaveNode> waveNodeList;
    public int waveTime;

    /// <summary>
    /// 表示在waveTime时间内没有新的出现敌人
    /// </summary>
    public bool IsEmpty {
        get {
            // Depends on waveNodeList being non-null, which the constructor guarantees unless the
            // public field is reassigned.
            return waveNodeList.Count == 0;
        }
    }

    public WaveData() {
        waveNodeList = new List<WaveNode>();
        waveTime = 999999;
    }

    /// <summary>
    /// Prints the wave time first, then each node's own ToString, separated by spaces.
    /// </summary>
    public override string ToString() {
        string result = string.Empty;
        result += " [WaveTime]:" + waveTime;
        foreach (WaveNode node in waveNodeList) {
            result += " " + node;
        }

        return result;
    }
}
