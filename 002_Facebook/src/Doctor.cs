/*
 * Trigger zone that heals soldier units while they are inside it. Living soldiers that enter get
 * InHeal and are recorded, soldiers that leave get OutHeal and are dropped, and destroying the
 * zone calls OutHeal on every recorded unit still present.
 */
using UnityEngine;
using System.Collections.Generic;

public class Doctor : MonoBehaviour
{
    List<GeneralUnit> healingLists = new List<GeneralUnit>();

    void OnTriggerEnter(Collider other)
    {
        GeneralUnit tmp = other.GetComponent<GeneralUnit>();
        if (tmp != null)
        {
            if (tmp.Category == ArmyCategory.SOLDIERS && tmp.CurState!=UnitState.Die)
            {
                tmp.InHeal(0, 1.0f);
                healingLists.Add(tmp);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        GeneralUnit tmp = other.GetComponent<GeneralUnit>();
        if (tmp != null)
        {
            // Exit does not check for the Die state, so a soldier that died inside still gets
            // OutHeal and is removed. List.Remove drops only the first matching entry.
            if (tmp.Category == ArmyCategory.SOLDIERS)
            {
                tmp.OutHeal();
                healingLists.Remove(tmp);
            }
        }
    }

    void OnDestroy()
    {
        foreach (var item in healingLists)
        {
            if (null != item)
            {
                item.OutHeal();
            }
        }
        healingLists.Clear();
        healingLists = null;
    }
}
