/*
 * The conditions under which a unit, given by short code, can be controlled, stored as a map from
 * condition key to required level. IsSatisfy compares the hqLev, armorLev and airforceLev keys
 * with the given building levels. IsNormalCondition reports false for units carrying a push or
 * none key. GetMajorWorkshopLevel returns the level required by the building that matches the
 * unit's category.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位可操控的条件限制
/// </summary>
public class UnitPossessCondition
{
    static Dictionary<string, int> hu;//hq unit condition
    string unitShortCode;
    Dictionary<string, int> condition = new Dictionary<string, int>();

    public UnitPossessCondition(string _shortCode)
    {
        unitShortCode = _shortCode;
    }

    public void AddContition(string _key, int _value)
    {
        // Adding a key that already exists overwrites its previous value.
        condition[_key] = _value;
    }

    public bool IsNormalCondition()
    {
        // The mere presence of either key makes the condition abnormal, whatever its value.
        if (condition.ContainsKey("push") || condition.ContainsKey("none"))
        {
            return false;
        }
        return true;
    }

    public bool IsSatisfy(int _hqLevel, int _armorworkshopLevel, int airforceworkshopLevel)
    {
        // Unknown keys are ignored, and an empty condition returns true; checking stops at the
        // first failure. With {hqLev:3, armorLev:5}, hq level 4 and armor level 2, the result is
        // false.
        bool result = true;
        foreach (KeyValuePair<string, int> kv in condition)
        {
            switch (kv.Key)
            {
                case "hqLev":
                    result = kv.Value <= _hqLevel;
                    break;
                case "armorLev":
                    result = kv.Value <= _armorworkshopLevel;
                    break;
                case "airforceLev":
                    result = kv.Value <= airforceworkshopLevel;
                    break;
            }
            if (!result)
            {
                break;
            }
        }
        return result;
    }

    public int GetMajorWorkshopLevel()
    {
        // Soldiers map to hqLev, armor to armorLev and air force to airforceLev. Any other
        // category, or a missing key, returns -1.
        ArmyCategory armyCategory = BasicAttrManager.instance.GetUnitCategory(unitShortCode);
        string hqCondition = null;
        switch (armyCategory)
        {
            case ArmyCategory.SOLDIERS:
                hqCondition = "hqLev";
                break;
            case ArmyCategory.ARMOR:
                hqCondition = "armorLev";
                break;
            case ArmyCategory.AIRFORCE:
                hqCondition = "airforceLev";
                break;
        }
        int reuslt = -1;
        if (hqCondition != null && condition.ContainsKey(hqCondition))
        {
            reuslt = condition[hqCondition];
        }
        return reuslt;
    }

    public void LogData()
    {
        string res = "[";
        foreach (KeyValuePair<string, int> kv in condition)
        {
            res += kv.Key + ":" + kv.Value + " ";
        }
        res += "]";
        MyDebug.Debug.Log(res);
    }
}
