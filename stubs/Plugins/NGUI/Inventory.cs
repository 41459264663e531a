// Stand-in for NGUI's inventory example (InvBaseItem, InvGameItem, InvDatabase, InvEquipment), as EquipItems uses it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An item kind of a database: its id and the level range of the items made from it.
/// </summary>
[System.Serializable]
public class InvBaseItem
{
    public int id16;
    public int minItemLevel = 1;
    public int maxItemLevel = 50;
}

/// <summary>
/// One item a character has: kind, quality and level.
/// </summary>
[System.Serializable]
public class InvGameItem
{
    public enum Quality
    {
        Broken,
        Cursed,
        Damaged,
        Worn,
        Sturdy,
        Polished,
        Improved,
        Crafted,
        Superior,
        Enchanted,
        Epic,
        Legendary,
    }

    public Quality quality = Quality.Sturdy;
    public int itemLevel = 1;

    private readonly int mBaseItemID;

    public InvGameItem(int id, InvBaseItem bi)
    {
        mBaseItemID = id;
    }

    public int baseItemID { get { return mBaseItemID; } }
}

/// <summary>
/// A list of item kinds; an item id is the database id in the high 16 bits and id16 in the low.
/// </summary>
public class InvDatabase : MonoBehaviour
{
    private static readonly List<InvDatabase> list = new List<InvDatabase>();

    public int databaseID = 0;
    public List<InvBaseItem> items = new List<InvBaseItem>();

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    public static InvBaseItem FindByID(int id32)
    {
        int dbID = (id32 >> 16) & 0xFFFF;
        int id16 = id32 & 0xFFFF;
        foreach (InvDatabase db in list)
        {
            if (db.databaseID != dbID)
                continue;
            foreach (InvBaseItem item in db.items)
            {
                if (item.id16 == id16)
                    return item;
            }
        }
        return null;
    }
}

/// <summary>
/// What a character wears: one item of each kind.
/// </summary>
public class InvEquipment : MonoBehaviour
{
    private readonly List<InvGameItem> mItems = new List<InvGameItem>();

    /// <summary>
    /// Wears the item in place of one of the same kind; returns the one taken off, or null.
    /// </summary>
    public InvGameItem Equip(InvGameItem item)
    {
        for (int i = 0; i < mItems.Count; i++)
        {
            if (mItems[i].baseItemID == item.baseItemID)
            {
                InvGameItem prev = mItems[i];
                mItems[i] = item;
                return prev;
            }
        }
        mItems.Add(item);
        return null;
    }
}
