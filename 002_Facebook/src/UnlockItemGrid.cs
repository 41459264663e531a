/*
 * Collects what a set of HQ, Armor and Airforce level changes unlocks, then shows one pooled
 * UnlockItem per entry in a centered grid. Entries come in a fixed order. First are workshops
 * whose maximum level rises with an HQ increase. Next are newly opened units, marked as new. Last
 * are raised unit level caps for each workshop whose level changed, skipping any unit already
 * listed as new. Child objects are kept in totalChildList: the list grows as needed, nothing is
 * destroyed, and surplus children are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using MyDebug;

public class UnlockItemGrid : MonoBehaviour
{
    public GameObject sourceItem;
    public UICenterGrid centerGrid;
    private List<GameObject> totalChildList = new List<GameObject>();

    /// <summary>
    /// 整合显示兵营解锁资讯
    /// </summary>
    /// <param name="_HQLevFrom">HQ旧LEVEL</param>
    /// <param name="_HQLevTo">HQ新LEVEL</param>
    /// <param name="_ARMLevFrom">ARM旧LEVEL</param>
    /// <param name="_ARMLevTo">ARM新LEVEL</param>
    /// <param name="_AFLevFrom">AF旧LEVEL</param>
    /// <param name="_AFLevTo">AF新LEVEL</param>
    public void WorkshopFromTo(int _HQLevFrom, int _HQLevTo, int _ARMLevFrom, int _ARMLevTo, int _AFLevFrom, int _AFLevTo)
    {
        List<UnlockItemData> unlockList = new List<UnlockItemData>();
        //HQ
        //判断，HQ可开的兵营-->HQ升级时有可能buildnew其他兵营
        if (_HQLevTo > _HQLevFrom)
        {
            WorkshopType[] wsTypeList = new WorkshopType[2] { WorkshopType.Armor, WorkshopType.Airforce };
            foreach (WorkshopType wst in wsTypeList)
            {
                int curLevel = Headquarter.Inst.GetOtherWorkshopMaxLevel(_HQLevFrom, wst);
                int nextLevel = Headquarter.Inst.GetOtherWorkshopMaxLevel(_HQLevTo, wst);
                // An entry is added only when the allowed level rises and is positive. Going from
                // 0 to 1 adds an entry with level 1. Going from 2 to 2 adds nothing. The entry's
                // code is the enum name, and isUnit is false, so UnlockItem uses that name as the
                // icon key as it is.
                if (nextLevel > 0 && nextLevel > curLevel)
                {
                    UnlockItemData data = new UnlockItemData(false, false, nextLevel, wst.ToString());
                    unlockList.Add(data);
                }
            }
        }

        // Each opened unit is shown as new with level 0, and is excluded from the cap entries
        // below.
        List<string> openUnit = ArmyManager.Inst.GetOpenUnit(_HQLevFrom, _HQLevTo, _ARMLevFrom, _ARMLevTo, _AFLevFrom, _AFLevTo);
        foreach (string unitCode in openUnit)
        {
            UnlockItemData data = new UnlockItemData(true, true, 0, unitCode);
            unlockList.Add(data);
        }

        // This test uses != rather than >, so a decrease also adds entries. The caps listed are
        // always the ones for the new level.
        if (_HQLevTo != _HQLevFrom)
        {
            List<UnitLevelLimitCond> HQList = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Headquarter, _HQLevTo);
            foreach (UnitLevelLimitCond ull in HQList)
            {
                if (!openUnit.Contains(ull.unitShortCode))
                {
                    UnlockItemData data = new UnlockItemData(false, true, ull.unitMaxLevel, ull.unitShortCode);
                    unlockList.Add(data);
                }
            }
        }
        // This uses the same rule as the HQ block, for the Armor workshop's level.
        if (_ARMLevTo != _ARMLevFrom)
        {
            List<UnitLevelLimitCond> ARMList = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Armor, _ARMLevTo);
            foreach (UnitLevelLimitCond ull in ARMList)
            {
                if (!openUnit.Contains(ull.unitShortCode))
                {
                    UnlockItemData data = new UnlockItemData(false, true, ull.unitMaxLevel, ull.unitShortCode);
                    unlockList.Add(data);
                }
            }
        }
        // This uses the same rule again, for the Airforce workshop's level.
        if (_AFLevTo != _AFLevFrom)
        {
            List<UnitLevelLimitCond> AFList = BasicAttrManager.instance.GetUpdateUnitLevelLimitCondList(WorkshopType.Airforce, _AFLevTo);
            foreach (UnitLevelLimitCond ull in AFList)
            {
                if (!openUnit.Contains(ull.unitShortCode))
                {
                    UnlockItemData data = new UnlockItemData(false, true, ull.unitMaxLevel, ull.unitShortCode);
                    unlockList.Add(data);
                }
            }
        }

        int dataCount = unlockList.Count;

        int itemCount = totalChildList.Count;
        // The pool only grows. With 2 pooled children and 5 entries, 3 more are created. With 5
        // children and 3 entries, nothing is created.
        if (itemCount < dataCount)
        {
            for (int i = itemCount; i < dataCount; i++)
            {
                GameObject child = Instantiate(sourceItem) as GameObject;
                // The parent is set first, so the zeroed position and unit scale are relative to
                // the grid.
                child.transform.parent = centerGrid.transform;
                child.transform.localPosition = Vector3.zero;
                child.transform.localScale = Vector3.one;
                totalChildList.Add(child);

            }
        }

        // childIndex moves with i. After the loop it marks the first unused child, which the next
        // loop starts hiding from.
        int childIndex = 0;
        for (int i = 0; i < unlockList.Count; i++)
        {

            totalChildList[childIndex].SetActive(true);
            UnlockItem item = totalChildList[childIndex].GetComponent<UnlockItem>();
            item.Unlock(unlockList[i]);
            // The name is the index padded to three digits, then the code. Index 2 with code
            // "Armor" gives "002Armor", so name order matches display order.
            item.gameObject.name = childIndex.ToString("000") + unlockList[i].code;
            childIndex++;
        }

        // With 5 pooled children and 3 entries, children 3 and 4 are deactivated.
        for (; childIndex < totalChildList.Count; childIndex++)
        {
            totalChildList[childIndex].SetActive(false);
        }

        // Reposition runs after all activation changes, so only the visible items are laid out.
        centerGrid.Reposition();
    }

}
