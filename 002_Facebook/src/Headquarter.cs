/*
 * Keeps the headquarters as a singleton built like the armor workshop, except that its level never
 * drops below 1. On top of the shared upgrade flow, it reports gold and iron storage capacity for
 * its current level. It also works out how high another workshop may go under a given headquarters
 * level.
 */
using UnityEngine;


public class Headquarter : Workshop
{
    #region singleton
    private static Headquarter _inst = null;
    public static Headquarter Inst
    {
        get
        {
            if (_inst == null)
            {
                //先尝试找找场景中有没有，一般都直接在该物体上绑定脚本
                _inst = FindObjectOfType(typeof(Headquarter)) as Headquarter;
                if (_inst == null)
                {
                    //场景中还没有，那就创建一个新物体并绑上脚本，物体名强制统一为类名
                    GameObject kmanger = new GameObject("Headquarter");
                    _inst = kmanger.AddComponent<Headquarter>();
                }
                //unity物体名不能有"."，干脆直接等于类名
                _inst.gameObject.name = _inst.GetType().ToString();
            }
            return _inst;
        }
    }
    #endregion


    public int GetCapacity(Treasure _treasure)
    {
        int capacity = 0;
        HeadquarterStageData stageData = BasicAttrManager.instance.GetHeadquarterStageData(Level);
        // Only Gold and Iron have a capacity; any other treasure gives 0.
        switch (_treasure)
        {
            case Treasure.Gold:
                capacity = stageData.goldCapacity;
                break;
            case Treasure.Iron:
                capacity = stageData.ironCapacity;
                break;
            default:
                break;
        }
        return capacity;
    }

    /// <summary>
    /// 给定HQ等级和其他任一兵种工厂类型，返回一个HQ所支持其他工厂的最高等级
    /// </summary>
    public int GetOtherWorkshopMaxLevel(int _HQLevel, WorkshopType _otherWorkshopType)
    {
        int supportMaxLevel = -1;
        // Stage i holds the requirement for going from level i to i+1, so for a type with max
        // level 11 the scan covers stages 0 to 9. If stages 0 to 2 need HQ 3 or less and stage 3
        // needs 4, a HQ of 3 returns 3. The scan stops at the first unmet stage, and if stage 0 is
        // unmet it returns -1.
        int endLevel = GetMaxLevel(_otherWorkshopType) - 1;

        for (int i = 0; i < endLevel; i++)
        {
            WorkshopStageData stageData = BasicAttrManager.instance.GetWorkshopStageData(_otherWorkshopType, i);
            if (stageData.hqMinLev <= _HQLevel)
            {
                supportMaxLevel = i + 1;
            }
            else
            {
                break;
            }
        }
        return supportMaxLevel;
    }

    public override bool CouldUpgrade()
    {
        // There is no headquarters-level gate here, only Silver and Iron against the current
        // stage's costs.
        if (Player.Instance.Silver >= stageData.upgradeNeedGold
            && Player.Instance.Iron >= stageData.upgradeNeedIron)
        {
            return true;
        }
        return false;
    }

    protected override void UpdateLevel(int _value)
    {
        // Zero or negative input, such as the 0 passed by Load(null), becomes 1, so the
        // headquarters never sits at level 0; the top is held at 11.
        if (_value <= 0)
        {
            _value = 1;
        }
        level = _value < 11 ? _value : 11;
        stageData = BasicAttrManager.instance.GetHeadquarterStageData(level);
    }

    #region base methods
    private void Awake()
    {
        if (_inst != null && _inst != this)
        {
            Destroy(gameObject);
            return;
        }
        _inst = this;

        wsType = WorkshopType.Headquarter;
        maxLevel = Workshop.GetMaxLevel(wsType);
        Load(null);

        DontDestroyOnLoad(gameObject);
    }
    #endregion
}
