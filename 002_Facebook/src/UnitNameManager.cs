/*
 * Names the prefab of a unit under Army2D: the unit's full code, for units the tables know.
 */
public class UnitNameManager
{
    private static UnitNameManager _inst = null;
    public static UnitNameManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new UnitNameManager();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Null for a code no table holds, which the factory reports as a missing prefab.
    /// </summary>
    public string GetPrefabName(string _unitCode)
    {
        if (string.IsNullOrEmpty(_unitCode) || BasicAttrManager.instance.GetUnitInitAttr(_unitCode) == null)
        {
            return null;
        }
        return _unitCode;
    }
}
