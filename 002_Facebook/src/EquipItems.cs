/*
 * On start, equips each listed item ID on this object's InvEquipment, adding that component if it
 * is missing. Each item gets a random quality and level. The script then removes itself.
 */
using UnityEngine;

/// <summary>
/// This script can be of use if you want inventory items to be available right away (such as initial inventory in an RPG game).
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
    public int[] itemIDs;

    void Start ()
    {
        if (itemIDs != null && itemIDs.Length > 0)
        {
            InvEquipment eq = GetComponent<InvEquipment>();
            if (eq == null) eq = gameObject.AddComponent<InvEquipment>();
            int count = 12;

            for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
            {
                int itemID = itemIDs[i];
                InvBaseItem baseItem = InvDatabase.FindByID(itemID);

                if (baseItem != null)
                {
                    InvGameItem item = new InvGameItem(itemID, baseItem);
                    // Random.Range with int arguments excludes the maximum, so quality is 0
                    // through 11.
                    item.quality = (InvGameItem.Quality)Random.Range(0, count);
                    item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
                    eq.Equip(item);
                }
                else
                {
                    // Unknown IDs are logged and skipped, and the remaining items are still
                    // equipped.
                    Debug.LogWarning("Can't resolve the item ID of " + itemID);
                }
            }
        }
        // This runs even when the list is empty, so the component acts at most once.
        Destroy(this);
    }
}
