/*
 * Spawns units through UnitFactory2D and returns them as a list. CreateNormal spawns a single
 * unit, or, when GroupData has an entry for the code, a vertical column of the fixed members
 * followed by the extra units. Each column is spaced by separateDis and registered with
 * GroupManager under one new group ID, with indices in spawn order. CreateSupport smoke-marks the
 * target and reports it over the network in state 2. It then spawns the support unit off to one
 * side, heading for the target. Inst finds or creates the component lazily.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyBuilder : MonoBehaviour
{
	#region 單例模式
	private static ArmyBuilder _inst;

	/// <summary>
	/// Returns the scene's existing ArmyBuilder or creates a GameObject holding one. OnDestroy
	/// clears the cache so the next access searches again.
	/// </summary>
	public static ArmyBuilder Inst{
		get{
			if (!_inst) {
				_inst = FindObjectOfType(typeof(ArmyBuilder)) as ArmyBuilder;
				if (!_inst) {
					GameObject container = new GameObject("ArmyBuilder");
					_inst = container.AddComponent<ArmyBuilder>();
				}
			}
			return _inst;
		}
	}

	void OnDestroy() {
		_inst = null;
	}
	#endregion

    #region 一般士兵

    public List<BasicUnit> CreateNormal(bool _isA, string _unitCode, int _unitLevel, Vector3 _initPos,InitPointType _initPointType)
    {
        List<BasicUnit> newArmy = new List<BasicUnit>();

        GroupDataInfo gData = GroupData.Intance.GetGroupDataInfo(_unitCode);
        if (gData != null)//該士兵屬於組隊士兵
        {
            // Extra units join the group after the fixed members, and their count also widens the
            // lower clamp below.
            List<string> extraUnits = GroupData.Intance.GetExtraUnit(_unitCode, _isA, _unitLevel);
            if (_initPointType == InitPointType.RANDOM)
            {
                _initPos.y = RoadManager.GetRandomY();                
            }
            // The column's top starts one spacing above the chosen y and then steps down by
            // separateDis per unit. Example: RoadBottomY 0, spacing 10, 3 members plus 1 extra
            // gives a lower bound of 40, so units land at 40, 30, 20 and 10. The upper check runs
            // first, so a start above RoadUpY is capped and the lower bound is not applied.
            _initPos.y += gData.separateDis;
            if (_initPos.y > RoadManager.RoadUpY)
            {
                _initPos.y = RoadManager.RoadUpY;
            }
            else if (_initPos.y < RoadManager.RoadBottomY + gData.separateDis * (gData.number + extraUnits.Count))
            {
                _initPos.y = RoadManager.RoadBottomY + gData.separateDis * (gData.number + extraUnits.Count);
            }

            // SequenceID increments on every read, so it is read once here and the same new ID is
            // shared by the whole column.
            int gID = GroupManager.Instance.SequenceID;

            for (int i = 0; i < gData.number; i++)
            {

                BasicUnit curUnit = UnitFactory2D.Instance.CreateUnit(gData.members[i],
                    _isA, _unitLevel, _initPos, Quaternion.identity);

                _initPos.y -= gData.separateDis;
                // Index 0 makes the first member the group leader in GroupManager, so it must be
                // added before the followers that copy its stats.
                GroupManager.Instance.AddToGroup(curUnit, gID, i);
                newArmy.Add(curUnit);
            }

            for (int i = 0; i < extraUnits.Count; i++)
            {

                BasicUnit curUnit = UnitFactory2D.Instance.CreateUnit(extraUnits[i], _isA, _unitLevel, _initPos, Quaternion.identity);

                _initPos.y -= gData.separateDis;
                // Extra units continue the index sequence after the fixed members.
                GroupManager.Instance.AddToGroup(curUnit, gID, gData.number + i);
                newArmy.Add(curUnit);
            }
        }
        else
        {
            if (_initPointType == InitPointType.RANDOM)
            {
                _initPos.y = RoadManager.GetRandomY();
            }
            
            BasicUnit curUnit = UnitFactory2D.Instance.CreateUnit(
                                _unitCode,_isA,_unitLevel,_initPos,Quaternion.identity);

            newArmy.Add(curUnit);
        }

        return newArmy;
    }

    public List<BasicUnit> CreateSupport(bool _isA, string _unitCode, int _unitLevel, Vector3 _tarPos)
    {
        ExplosionManager.instance.MakeMarkSmoke(_unitCode, DataUtil.GetVisableZ(_tarPos));
        if (GlobalStateKeeper.Instance.IsInState(2))
        {
            NetworkManager_F.Instance.SendCreateSupportMark(_unitCode, _tarPos);
        }
        List<BasicUnit> supportArmory = new List<BasicUnit>();
        // Spawn side: +1 when the local site is LEFT, flipped for A units. Example: LEFT with _isA
        // false spawns at target x + 1300. The spawn height is 70% of the screen height above the
        // view bottom.
        int sideSign = BattleManager.Inst.LocalBattleSite == BATTLESITE.LEFT ? 1 : -1;
        if (_isA)
        {
            sideSign *= -1;
        }
        
        int unitNum = (int)(1);
        int xOffset = 1300;
        Vector3 initPos = _tarPos;
        initPos.x = _tarPos.x + xOffset * sideSign;
        ScreenInformation bSC = ScreenInformation.BattlefieldScreen;
        initPos.y = bSC.ViewBottomY + bSC.ScreenHeight * 0.7f;
        for (int i = 0; i < unitNum; i++)
        {
            Vector3 destination = _tarPos;
            // Units after the first get a random offset of up to 20 in x and y, clamped back onto
            // the road.
            if (i != 0)
            {
                destination.x += UnityEngine.Random.Range(-20, 20);
                destination.y += UnityEngine.Random.Range(-20, 20);
                destination = RoadManager.ClampPoint(destination);
            }
            BasicUnit curUnit = UnitFactory2D.Instance.CreateUnit(_unitCode, _isA, _unitLevel,
                initPos, Quaternion.identity, destination);

            supportArmory.Add(curUnit);
        }
        return supportArmory;
    }
    #endregion
}
