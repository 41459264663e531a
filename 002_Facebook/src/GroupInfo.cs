/*
 * Holds a unit's group id, its index within the group and a separation distance. The distance
 * defaults to 10 and is replaced by the per-unit-code value from GroupData when an entry exists.
 */
using UnityEngine;

/// <summary> The group info.</summary>
public class GroupInfo
{
    /// <summary> The unit.</summary>
    public BasicUnit unit;

    /// <summary> The group id.</summary>
    public int groupID;

    /// <summary> The index.</summary>
    public int index;

    /// <summary> The separate dis.</summary>
    public int separateDis = 10;

    /// <summary> Initializes a new instance of the <see cref="GroupInfo"/> class.</summary>
    /// <param name="_unit">The  unit.</param>
    /// <param name="_groupID">The  group id.</param>
    /// <param name="_index">The  index.</param>
    public GroupInfo(BasicUnit _unit, int _groupID, int _index)
    {
        this.unit = _unit;
        this.groupID = _groupID;
        this.index = _index;
        // The lookup is keyed by unit code, so every unit of the same type gets the same
        // separation.
        GroupDataInfo gdi = GroupData.Intance.GetGroupDataInfo(_unit.UnitCode);
        if (gdi != null)
        {
            separateDis = gdi.separateDis;
        }
    }

    /// <summary> Clears this instance.</summary>
    public void Clear()
    {
        // Only the unit reference is dropped; the group id, index and separation keep their
        // values.
        unit = null;
    } 
}
