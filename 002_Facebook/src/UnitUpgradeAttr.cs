/*
 * Collects how much each unit attribute rises on upgrade, as a map from UnitAttrType to float.
 * SetAttr overwrites, AddAttr accumulates, and GetAttrVal reads 0 for unset types, so callers can
 * sum increments from several sources and read any type. AttrDic returns the live dictionary
 * rather than a copy, so edits made through it change this object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单位升级时，属性的提高程度
/// </summary>
public class UnitUpgradeAttr {
    private Dictionary<UnitAttrType, float> attrDic;

    public UnitUpgradeAttr() {
        attrDic = new Dictionary<UnitAttrType, float>();
    }

    public Dictionary<UnitAttrType, float> AttrDic {
        get {
            return attrDic;
        }
    }

    public void SetAttr(UnitAttrType _type, float _val) {
        attrDic[_type] = _val;
    }

    public void AddAttr(UnitAttrType _type, float _val) {
        float val = 0.0f;
        // SetAttr(t, 10) followed by AddAttr(t, 5) leaves 15, while AddAttr on an unset type
        // simply stores _val.
        if (attrDic.TryGetValue(_type, out val)) {
            attrDic[_type] = val + _val;
        } else {
            attrDic[_type] = _val;
        }
    }

    public bool IsEmpty() {
        return attrDic.Count == 0;
    }

    /// <summary>
    /// Tells an explicit 0 apart from an unset type, which GetAttrVal cannot do.
    /// </summary>
    public bool IsContains(UnitAttrType _unitAttrType) {
        return attrDic.ContainsKey(_unitAttrType);
    }

    /// <summary>
    /// 获取某个属性，若没有配置属性，则返回0.0f
    /// </summary>
    /// <param name="_unitAttrType"></param>
    /// <returns></returns>
    public float GetAttrVal(UnitAttrType _unitAttrType) {
        float value = 0.0f;
        if (!attrDic.TryGetValue(_unitAttrType, out value)) {
            value = 0.0f;
        }
        return value;
    }

    public void LogData() {
        string s = string.Empty;

        foreach (KeyValuePair<UnitAttrType, float> kv in attrDic) {
            s += "[" + kv.Key + " : " + kv.Value + " ]";
        }
        // An empty dictionary logs the word "Empty" instead of a blank line.
        s = string.IsNullOrEmpty(s) ? "Empty" : s;
        MyDebug.Debug.Log(s);
    }
}
