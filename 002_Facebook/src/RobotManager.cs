/*
 * Picks the army of the computer opponent when a PvP match starts with a robot standing in. The
 * robot has the player's headquarters level and the same number of soldiers, armour and air
 * units as the player takes to the battle, each drawn at random from the units open at that
 * headquarters level. Counts are kept by unit code without country letter. Lives across scenes,
 * since the battle is loaded after the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotManager : MonoSingleton<RobotManager>
{
    public Dictionary<string, int> chosenSoilderCtns = new Dictionary<string, int>();
    public Dictionary<string, int> chosenArmorCtns = new Dictionary<string, int>();
    public Dictionary<string, int> chosenSupportCtns = new Dictionary<string, int>();
    public int robotHeadQuarterLevel = 1;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public override void Release()
    {
        chosenSoilderCtns.Clear();
        chosenArmorCtns.Clear();
        chosenSupportCtns.Clear();
    }

    public void Init()
    {
        Release();
        robotHeadQuarterLevel = Mathf.Max(Headquarter.Inst.Level, 1);

        List<string> soldiers = new List<string>();
        List<string> armors = new List<string>();
        List<string> supports = new List<string>();
        WorkshopType[] workshops = { WorkshopType.Headquarter, WorkshopType.Armor, WorkshopType.Airforce };
        foreach (WorkshopType ws in workshops)
        {
            foreach (UnitLevelLimitCond cond in BasicAttrManager.instance.GetUnitLevelLimitCondList(ws, robotHeadQuarterLevel))
            {
                switch (BasicAttrManager.instance.GetUnitCategory(cond.unitShortCode))
                {
                    case ArmyCategory.SOLDIERS:
                        soldiers.Add(cond.unitShortCode);
                        break;
                    case ArmyCategory.ARMOR:
                        armors.Add(cond.unitShortCode);
                        break;
                    case ArmyCategory.AIRFORCE:
                        supports.Add(cond.unitShortCode);
                        break;
                }
            }
        }

        foreach (KeyValuePair<string, int> kv in ExpeditionaryUnitManager.Inst.InitUnitNumDic)
        {
            switch (BasicAttrManager.instance.GetUnitCategory(kv.Key))
            {
                case ArmyCategory.SOLDIERS:
                    Draw(soldiers, kv.Value, chosenSoilderCtns);
                    break;
                case ArmyCategory.ARMOR:
                    Draw(armors, kv.Value, chosenArmorCtns);
                    break;
                case ArmyCategory.AIRFORCE:
                    Draw(supports, kv.Value, chosenSupportCtns);
                    break;
            }
        }
    }

    void Draw(List<string> _open, int _count, Dictionary<string, int> _chosen)
    {
        if (_open.Count == 0)
        {
            return;
        }
        for (int i = 0; i < _count; i++)
        {
            string code = _open[Random.Range(0, _open.Count)];
            int n;
            _chosen.TryGetValue(code, out n);
            _chosen[code] = n + 1;
        }
    }
}
