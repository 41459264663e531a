/*
 * Keeps a flat list of GroupInfo records (unit, group ID, index) for units spawned as groups, with
 * index 0 as the leader. AddToGroup registers a unit once and copies the leader's speed and attack
 * range onto followers. Remove runs on UnitManager2D's destroy event; it drops the record and
 * shifts later indices down so each group's indices stay contiguous from 0. When the leader is
 * removed, the survivors are re-pointed at the new index-0 unit. Path, stop, move and attack
 * commands for one member fan out to the group's movable members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupManager : MonoBehaviour {
    private List<GroupInfo> unitGroup;
    /// <summary>
    /// Counter behind SequenceID. It resets to 0 in Awake, so the first ID handed out is 1. A
    /// negative GroupID on a unit means it is ungrouped.
    /// </summary>
    private int sequenceID;

	#region 單例模式
    private static GroupManager _inst;
    public int SequenceID
    {
        // Reading this property increments the counter, so each read yields a new ID.
        get { sequenceID++; return sequenceID; }
    }
    public static GroupManager Instance
    {
        get
        {
            if(!_inst)
            {
                _inst = FindObjectOfType(typeof(GroupManager)) as GroupManager;
                if(!_inst)
                {
                    GameObject container = new GameObject("GroupManager");
                    _inst = container.AddComponent<GroupManager>();
                }
            }
            return _inst;
        }
    }

	#endregion

    private void Awake()
    {
        sequenceID = 0;
        unitGroup = new List<GroupInfo>();
        // Subscribes so that destroyed units leave their groups. OnDestroy unsubscribes.
        UnitManager2D.UnitDestroyEvent += OnUnitDestroy;
    }

    private void OnDestroy()
    {
        foreach (GroupInfo gi in unitGroup)
        {
            gi.Clear();
        }
        unitGroup.Clear();
        unitGroup = null;
        UnitManager2D.UnitDestroyEvent -= OnUnitDestroy;
        _inst = null;
    }

    public bool AddToGroup(BasicUnit _unit,int _groupID,int _index)
    {
        bool result = false;
        // A unit already in any group is ignored: it returns false and its GroupID and Index stay
        // as they were.
        if(IsGrouped(_unit)==false)
        {
            _unit.GroupID = _groupID;
            _unit.Index = _index;

            GroupInfo gi = new GroupInfo(_unit,_groupID,_index);
            unitGroup.Add(gi);
            result = true;

            // Leadership depends only on index 0.
            _unit.OriginalLeader = (_index == 0);
            if (_unit.OriginalLeader == false)
            {
                // Followers inherit stats only if the index-0 unit was added earlier. Without a
                // leader, the follower follows itself.
                BasicUnit leader = GetGroupLeader(_groupID);
                if (leader != null)
                {
                    _unit.NormalSpeed = leader.NormalSpeed;
                    _unit.FixedAtkRange = leader.FixedAtkRange;
                    _unit.LeaderTrans = leader.transform;

                    //跨機同步
                    if (_unit.IsOA)
                    {
                        // The inherited speed is sent over the network only for units where IsOA
                        // is true.
                        NetworkManager_F.Instance.SendUnitSpeed(_unit);
                    }
                }
                else
                {
                    _unit.LeaderTrans = _unit.transform;
                }
            }
            else
            {
                _unit.LeaderTrans = _unit.transform;
            }
        }

        return result;
    }

    public void Remove(BasicUnit _unit)
    {
        if (_unit.GroupID < 0)
            return;

        int gID = _unit.GroupID;
        int gIndex = _unit.Index;

        // i advances only when nothing was removed, so the element that shifts into slot i is not
        // skipped.
        for(int i = 0;i < unitGroup.Count;)
        {
            bool isKilled = false;
            if (unitGroup[i].groupID == _unit.GroupID)
            {
                // Example: indices 0, 1, 2, 3 with 1 removed leave 0, 1, 2. Both GroupInfo.index
                // and unit.Index are updated.
                if (unitGroup[i].index == _unit.Index)
                {
                    isKilled = true;
                    unitGroup[i].unit.LeaderTrans = null;
                    unitGroup.RemoveAt(i);
                }
                else if (unitGroup[i].index > _unit.Index)
                {
                    int nIndex = unitGroup[i].index - 1;
                    unitGroup[i].index = nIndex;
                    unitGroup[i].unit.Index = nIndex;
                }
            }

            if (isKilled == false)
            {
                i++;
            }
        }

        // After the leader is removed, the old index 1 is now index 0. Every remaining member
        // takes its LeaderTrans and FixedAtkRange from that unit.
        if(gIndex == 0)
        {
            BasicUnit gLeader = GetGroupLeader(gID);
            if (gLeader != null)
            {
                List<BasicUnit> groupMembers = GetGroupMemember(gLeader);
                foreach (BasicUnit bu in groupMembers)
                {
                    if (bu != null)
                    {
                        bu.LeaderTrans = gLeader.transform;
                        bu.FixedAtkRange = gLeader.FixedAtkRange;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search. Returns null when the group has no index-0 record.
    /// </summary>
    public BasicUnit GetGroupLeader(int _groupID)
    {
        BasicUnit result = null;
        for (int i = 0; i < unitGroup.Count; i++)
        {
            GroupInfo gi = unitGroup[i];
            int gID = gi.groupID;
            int gIndex = gi.index;

            if (gID == _groupID && gIndex == 0)
            {
                result = gi.unit;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Ungrouped or leaderless units are treated as their own leader.
    /// </summary>
    public BasicUnit GetGroupLeader(BasicUnit _unit)
    {
        if (_unit.GroupID < 0)
            return _unit;

        BasicUnit result = GetGroupLeader(_unit.GroupID);
        return (result == null) ? _unit : result;
    }
    /// <summary>
    /// An ungrouped unit yields a list of just itself. A grouped unit yields every record with its
    /// group ID, in list order, including itself if still registered.
    /// </summary>
    public List<BasicUnit> GetGroupMemember(BasicUnit _unit)
    {
        List<BasicUnit> result = new List<BasicUnit>();
        if (_unit.GroupID < 0)
        {
            result.Add(_unit);
        }else
        {
            for (int i = 0; i < unitGroup.Count; i++)
            {
                GroupInfo gi = unitGroup[i];
                int gID = gi.groupID;
                if (gID == _unit.GroupID)
                {
                    result.Add(gi.unit);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// True when the group has no records at all or only this unit. Two or more members give false.
    /// </summary>
    public bool IsLastOne(BasicUnit _unit)
    {
        bool result = false;
        List<BasicUnit> members = GetGroupMemember(_unit);
        int count = members.Count;

        if (count == 0)
        {
            result = true;
        }
        else if (count == 1)
        {
            if (_unit == members[0])
            {
                result = true;
            }
            else
            {
                result = false;
            }
        }else
        {
            result = false;
        }

        return result;
    }

    private bool IsGrouped(BasicUnit _unit)
    {
        bool result = false;
        for (int i = 0; i < unitGroup.Count; i++)
        {
            GroupInfo gi = unitGroup[i];
            BasicUnit unit = gi.unit;
            if (unit == _unit)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    #region 常規群組路徑管理
    //群組路徑繪製
    public void ShowCircle(MovableUnit _mUnit)
    {
        // The circle is sized by the member count, which is 1 for an ungrouped unit.
        _mUnit.ShowCircle(GetGroupMemember(_mUnit).Count);
    }
    //改排陣型
    public void AddPathPoint(MovableUnit _mUnit,Vector3 _point)
    {
        if (_mUnit.GroupID < 0)
            _mUnit.AddPathPoint(_point);
        else
        {
            int offSet = 0;
            foreach (GroupInfo gi in unitGroup)
            {
                if (gi.groupID == _mUnit.GroupID && gi.unit is MovableUnit)
                {
                    // Example: commanded unit index 1, member index 3, separateDis 10 gives an
                    // offset of 2, so the point is lowered by 20 and the column spacing is kept.
                    // The commanded unit gets the point unchanged.
                    offSet = gi.unit.Index - _mUnit.Index;
                    Vector3 point = _point;
                    point.y -= offSet * gi.separateDis;
                    ((MovableUnit)gi.unit).AddPathPoint(point);
                }
            }
        }
    }
    public void ClearPath(MovableUnit _mUnit)
    {
        if (_mUnit.GroupID < 0)
            _mUnit.ClearPath();
        else
        {
            foreach (GroupInfo gi in unitGroup)
            {
                if (gi.groupID == _mUnit.GroupID && gi.unit is MovableUnit)
                {
                    ((MovableUnit)gi.unit).ClearPath();
                }
            }
        }
    }
    public void SetPathPoints(MovableUnit _mUnit,Vector3[] _path)
    {
        if (_mUnit.GroupID < 0)
            _mUnit.SetPathPoints(_path);
        else
        {
            int offSet = 0;
            foreach (GroupInfo gi in unitGroup)
            {
                if (gi.groupID == _mUnit.GroupID && gi.unit is MovableUnit)
                {
                    MovableUnit mu = (MovableUnit)gi.unit;
                    offSet = mu.Index - _mUnit.Index;
                    // Each member gets its own shifted copy, so the caller's _path array is never
                    // modified.
                    Vector3[] path = new Vector3[_path.Length];
                    for (int i = 0; i < _path.Length; i++)
                    {
                        path[i] = _path[i];
                        path[i].y -= offSet * gi.separateDis;
                    }
                    mu.SetPathPoints(path);
                }
            }
        }
    }
    #endregion

    #region UnitHandler管理
    //移動
    public void StopMove(MovableUnit _mUnit)
    {
        if (_mUnit.GroupID < 0)
            _mUnit.StopMove();
        else
        {
            foreach (GroupInfo gi in unitGroup)
            {
                if (gi.groupID == _mUnit.GroupID && gi.unit is MovableUnit)
                {
                    ((MovableUnit)gi.unit).StopMove();
                }
            }
        }
    }

    public void GroupEnterSpeedArea(BasicUnit _unit)
    {
        // Acts on the given unit alone, slowing it by fenceSpeedRate. GroupExitSpeedArea undoes it
        // by the same rate.
        _unit.SpeedDown(EtceteraValue.fenceSpeedRate);
    }
    public void GroupExitSpeedArea(BasicUnit _unit)
    {
        _unit.SpeedUp(EtceteraValue.fenceSpeedRate);
    }
    public void GroupStartMove(BasicUnit _unit)
    {
        // Only the leader triggers this, and it starts every other movable member but not itself.
        if (_unit.GroupID >= 0&&_unit.Index==0)
        {
            List<BasicUnit> members = GetGroupMemember(_unit);
            for (int i = 0; i < members.Count; i++)
            {
                if (members[i]!=_unit)
                {
                    if (members[i] is MovableUnit)
                    {
                        ((MovableUnit)members[i]).StartMove();
                    }
                }
            }
        }
    }

    public void GroupStartAttack(BasicUnit _unit)
    {
        if (_unit.GroupID >= 0 && _unit.Index == 0)
        {
            List<BasicUnit> members = GetGroupMemember(_unit);
            for (int i = 0; i < members.Count; i++)
            {
                if (members[i] != _unit)
                {
                    // Only members whose UnitCode differs from the leader's and that are currently
                    // moving switch to idle.
                    if (members[i] is MovableUnit&& members[i].UnitCode != _unit.UnitCode)
                    {
                        MovableUnit mu = (MovableUnit)members[i];
                        if (mu.CurState == UnitState.Move)
                        {
                            mu.StartIdle();
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 群組死亡
    private void OnUnitDestroy(BasicUnit _unit)
    {   
        // Remove returns immediately for ungrouped units.
        Remove(_unit);
    }
    #endregion
}
