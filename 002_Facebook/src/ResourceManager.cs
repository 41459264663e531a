/*
 * Works out the gold and iron the player earns per hour: the home city at the headquarters level
 * plus every captured city at its own level, from the production table (seconds per unit).
 */
using System.Collections.Generic;

public class ResourceManager
{
    public int GoldPerHour()
    {
        int perHour = 0;
        foreach (LevelAndResource lr in Producers())
        {
            perHour += PerHour(lr.secondPerGold);
        }
        return perHour;
    }

    public int IronPerHour()
    {
        int perHour = 0;
        foreach (LevelAndResource lr in Producers())
        {
            perHour += PerHour(lr.secondPerIron);
        }
        return perHour;
    }

    private List<LevelAndResource> Producers()
    {
        List<LevelAndResource> list = new List<LevelAndResource>();
        list.Add(BasicAttrManager.instance.GetLevelAndResourceStageData(CityType.Home, Headquarter.Inst.Level));
        CityManager cities = MonoSingleton<CityManager>.inst;
        foreach (CityData city in cities.CityDataDic.Values)
        {
            if (city.cap)
            {
                list.Add(BasicAttrManager.instance.GetLevelAndResourceStageData(cities.CurrentCityType(city.id), city.lv));
            }
        }
        // Cities without production rows add nothing.
        list.RemoveAll(lr => lr == null);
        return list;
    }

    /// <summary>
    /// 12 seconds per unit makes 300 an hour; 0 means no production.
    /// </summary>
    private static int PerHour(int _secondPerUnit)
    {
        return _secondPerUnit == 0 ? 0 : UnityEngine.Mathf.RoundToInt(3600.0f / _secondPerUnit);
    }
}
