/*
 * At Start, builds one BuildItem for each unit that can be used, cloned from a template under the
 * grid, then lays out the grid.
 */
using UnityEngine;
using System.Collections.Generic;
using MyDebug;

public class PreUnitsBarControl : MonoBehaviour
{
    public GameObject sourceItemObj;
    public Transform grid;

    private List<BuildItem> itemsList = new List<BuildItem>();

    void Start()
    {
        List<string> unitsList = ExpeditionaryUnitManager.Inst.GetCanUseUnitList();
        for (int i = 0; i < unitsList.Count; i++)
        {
            InsertItem(unitsList[i]);
        }
        grid.GetComponent<UIGrid>().Reposition();

    }

    /// <summary>
    /// InsertItem does not reposition the grid, so a caller outside Start must call Reposition
    /// itself.
    /// </summary>
    public BuildItem InsertItem(string _unitCode)
    {
        BuildItem newItem = NewBuildItem(_unitCode);
        itemsList.Add(newItem);
        return newItem;
    }

    private BuildItem NewBuildItem(string _unitCode)
    {
        GameObject obj = Instantiate(sourceItemObj) as GameObject;
        obj.SetActive(true);
        int index = BasicAttrManager.instance.GetSortIndex(_unitCode);
        // The name starts with the sort index padded to two digits, so index 3 and code "abc" give
        // "03_abc". Name order then follows index order for indexes 0 to 99.
        obj.name = index.ToString("00") + "_" + _unitCode;
        // The parent is set before the local scale and position, so those values are relative to
        // the grid.
        obj.transform.parent = grid;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = Vector3.zero;
        BuildItem bi = obj.GetComponent<BuildItem>();
        bi.Init(_unitCode);
        return bi;
    }
}
