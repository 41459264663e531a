/*
 * The page listing the units the player owns: one row per unit type with trained units ready,
 * made from the row template and laid out by the grid each time the page is brought in.
 */
using System.Collections.Generic;
using UnityEngine;

public class OwnUnitsPage : MonoBehaviour
{
    public UIGrid grid;
    public AlreadyTrainingItem sourceItem;

    private List<AlreadyTrainingItem> items = new List<AlreadyTrainingItem>();

    public void Bringin()
    {
        int i = 0;
        foreach (TrainingInfo info in TrainingCamp.Inst.GetAllTrainingInfo())
        {
            if (info.Quantity <= 0)
            {
                continue;
            }
            if (i == items.Count)
            {
                GameObject row = Instantiate(sourceItem.gameObject) as GameObject;
                row.transform.parent = grid.transform;
                row.transform.localScale = Vector3.one;
                items.Add(row.GetComponent<AlreadyTrainingItem>());
            }
            items[i].Hide(false);
            items[i].BindUnit(info.UnitCode);
            i++;
        }
        // Rows left from a longer earlier list are hidden.
        for (; i < items.Count; i++)
        {
            items[i].Hide(true);
        }
        grid.Reposition();
    }
}
