/*
 * Tracks the spawn points of both armies on a side-scrolling battlefield and decides where new
 * units appear. Each side has a base spawn point, set with ResetOriBornPoint, and a camp spawn
 * point. Whenever a middle spawn point joins or leaves a side's list, CheckBornPoint moves that
 * side's camp point to the base or to the held point furthest toward the enemy.
 * GetCreateNormalPoint then turns these transforms into a world position, with the side resolved
 * through BattleManager. A separate list of every registered point serves the hit test in
 * DetectBornPoint, whose result goes to the static OnBornPointDetected delegate, and the capture
 * search in SearchCampToGrab.
 */
using System.Collections.Generic;
using UnityEngine;

public class BornPointMgr : MonoBehaviour
{
    #region delegate

    /// <summary>
    /// 基地detect代理，
    /// 传入null表示结束detect
    /// </summary>
    /// <param name="_mbp"></param>
    public delegate void DetectedBornPointDelegate(MiddleBornPoint _mbp);
    /// <summary>
    /// 基地detect代理
    /// 传入null表示结束detect
    /// </summary>
    public static DetectedBornPointDelegate OnBornPointDetected = null;

    #endregion

    #region Param

    /// <summary>
    /// Set by Instance, either found in the scene or created, and cleared in OnDestroy.
    /// </summary>
    private static BornPointMgr _inst;

    //基地链表，已自己的在前，他人的在后
    private List<MiddleBornPoint> myBornPointList;
    /// <summary>
    /// Points held by the opposing army; kept apart from myBornPointList so each side's camp point
    /// is recalculated from its own list only.
    /// </summary>
    private List<MiddleBornPoint> enemyBornPointList;
    /// <summary>
    /// Every registered point regardless of owner. It is filled by RegisterBornPoint, not by
    /// AddMiddleBornPoint, and scanned by DetectBornPoint and SearchCampToGrab.
    /// </summary>
    private List<MiddleBornPoint> allBornPointList;

    /// <summary>
    /// Current forward spawn point per side; it is unset until ResetCampBornPoint writes it, which
    /// includes the calls made from CheckBornPoint.
    /// </summary>
    private Transform campBornPointLeft;
    private Transform campBornPointRight;
    /// <summary>
    /// Base spawn point per side. CheckBornPoint starts from it, so it must be set before any
    /// middle point is added or removed for that side.
    /// </summary>
    private Transform oriBornPointLeft;
    private Transform oriBornPointRight;

    #endregion

    public BornPointMgr()
    {

    }

    #region Prop

    /// <summary>
    /// Reads the field directly, without triggering the find-or-create in Instance.
    /// </summary>
    public static bool Exsits
    {
        get { return _inst != null; }
    }

    public List<MiddleBornPoint> MyBornPointList
    {
        get { return myBornPointList; }
    }

    public List<MiddleBornPoint> AllBornPointList
    {
        get { return allBornPointList; }
    }

    public static BornPointMgr Instance
    {
        get
        {
            // Unity's bool test also treats a destroyed component as missing, so a destroyed
            // instance is replaced by a scene search and, if that finds nothing, by a new
            // GameObject.
            if (!_inst)
            {
                _inst = FindObjectOfType(typeof(BornPointMgr)) as BornPointMgr;
                if (!_inst)
                {
                    GameObject obj = new GameObject("BornPointMgr");
                    _inst = obj.AddComponent<BornPointMgr>();
                }
            }
            return _inst;
        }
    }

    #endregion

    #region LifeCircle

    /// <summary>
    /// Unity runs Awake inside AddComponent, so a manager created by Instance already has its lists
    /// when Instance returns.
    /// </summary>
    private void Awake()
    {
        myBornPointList = new List<MiddleBornPoint>();
        enemyBornPointList = new List<MiddleBornPoint>();
        allBornPointList = new List<MiddleBornPoint>();
    }

    /// <summary>
    /// Dropping the static reference lets the next Instance access find or create a fresh manager.
    /// </summary>
    private void OnDestroy()
    {
        campBornPointLeft = null;
        campBornPointRight = null;
        oriBornPointLeft = null;
        oriBornPointRight = null;
        myBornPointList.Clear();
        enemyBornPointList.Clear();
        allBornPointList.Clear();
        myBornPointList = null;
        enemyBornPointList = null;
        allBornPointList = null;
        _inst = null;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// 重新设置战斗基地出生点
    /// </summary>
    /// <param name="_site">基地位置</param>
    /// <param name="_bornPoint">出生点</param>
    public void ResetOriBornPoint(BattleSite _site, Transform _bornPoint)
    {
        if (_site == BattleSite.Left)
        {
            oriBornPointLeft = _bornPoint;
        }
        else
        {
            oriBornPointRight = _bornPoint;
        }
    }

    /// <summary>
    /// 重新设置命令车出生点
    /// </summary>
    /// <param name="_site">位置</param>
    /// <param name="_bornPoint">出生点</param>
    public void ResetCampBornPoint(BattleSite _site, Transform _bornPoint)
    {
        if (_site == BattleSite.Left)
        {
            campBornPointLeft = _bornPoint;
        }
        else
        {
            campBornPointRight = _bornPoint;
        }
    }

    //获得指定阵营的战斗基地出生点
    public Transform GetOriBornPoint(BattleSite _site)
    {
        if (_site == BattleSite.Left)
        {
            return oriBornPointLeft;
        }
        return oriBornPointRight;
    }

    //获得指定阵营的战斗基地出生点，传false为对方出生点
    public Transform GetOriBornPoint(bool _isA)
    {
        // true resolves, through BattleManager, to the local player's side and false to the
        // opponent's.
        return GetOriBornPoint(BattleManager.Inst.GetBattleSite(_isA));
    }

    //通过阵地坐标，单位代号获得指定生成单位代码
    public Transform GetBornPointByCode(bool _isA, string _unitCode)
    {
        // Returns the camp spawn point of the side resolved from _isA.
        Transform _target = GetMiddleBornPoint(_isA);
        return _target;
    }

    //获得指定阵营的战斗指挥车出生点
    private Transform GetMiddleBornPoint(BattleSite _site)
    {
        if (_site == BattleSite.Left)
        {
            return campBornPointLeft;
        }
        return campBornPointRight;

    }

    //获得指定阵营的战斗指挥车出生点，传false为对方出生点
    private Transform GetMiddleBornPoint(bool _isA)
    {
        return GetMiddleBornPoint(BattleManager.Inst.GetBattleSite(_isA));
    }

    //注册到链表，以确保在创建不按200距离间隔创建时还能被看见
    public void RegisterBornPoint(MiddleBornPoint mbp)
    {
        // No duplicate check is done here, unlike AddMiddleBornPoint.
        allBornPointList.Add(mbp);
    }

    public void RemoveBornPoint(MiddleBornPoint mbp)
    {
        // List.Remove deletes only the first occurrence and does nothing if the point is absent.
        allBornPointList.Remove(mbp);
    }

    //链表如有增减执行检查函数
    public void AddMiddleBornPoint(MiddleBornPoint mbp, bool _isA)
    {
        // The isLeft flag passed to CheckBornPoint is the army's real battlefield side, not its
        // ownership. With the local player on Right, _isA true passes isLeft false, so the
        // player's camp point is recomputed against oriBornPointRight.
        if (_isA)
        {
            // Adding a point the list already holds does nothing and skips the recalculation.
            if (!myBornPointList.Contains(mbp))
            {
                myBornPointList.Add(mbp);
                CheckBornPoint(myBornPointList, (BattleManager.Inst.GetBattleSite(_isA) == BattleSite.Left));
            }
        }
        else
        {
            if (!enemyBornPointList.Contains(mbp))
            {
                enemyBornPointList.Add(mbp);
                CheckBornPoint(enemyBornPointList, (BattleManager.Inst.GetBattleSite(_isA) == BattleSite.Left));
            }
        }
    }

    //链表如有增减执行检查函数
    public void RemoveMiddleBornPoint(MiddleBornPoint mbp, bool _isA)
    {
        // Removing a point not in the list does nothing. Otherwise the camp point is recalculated
        // and falls back to the base point once the list is empty.
        if (_isA)
        {
            if (myBornPointList.Contains(mbp))
            {
                myBornPointList.Remove(mbp);
                CheckBornPoint(myBornPointList, (BattleManager.Inst.GetBattleSite(_isA) == BattleSite.Left));
            }
        }
        else
        {
            if (enemyBornPointList.Contains(mbp))
            {
                enemyBornPointList.Remove(mbp);
                CheckBornPoint(enemyBornPointList, (BattleManager.Inst.GetBattleSite(_isA) == BattleSite.Left));
            }
        }
    }

    public int GetCampNum(bool _isA)
    {
        if (_isA)
        {
            return myBornPointList.Count;
        }
        return enemyBornPointList.Count;
    }

    //搜索传入坐标处可选取的基地
    public void DetectBornPoint(Vector3 worldPoint)
    {
        // Only level-0 points qualify, and the first one in registration order whose detect area
        // contains worldPoint wins. When none matches, null is sent, the same value EndDetect
        // sends.
        MiddleBornPoint _target = null;
        foreach (MiddleBornPoint _mbp in allBornPointList)
        {
            if (_mbp.Level == 0 && _mbp.IsInBornDetect(worldPoint))
            {
                _target = _mbp;
                break;
            }
        }
        if (null != OnBornPointDetected)
        {
            OnBornPointDetected(_target);
        }
    }

    /// <summary>
    /// 结束目标选取
    /// </summary>
    public void EndDetect()
    {
        if (null != OnBornPointDetected)
        {
            OnBornPointDetected(null);
        }
    }

    /// <summary>
    /// 搜索融合地址
    /// </summary>
    /// <param name="_isPlayer">阵营</param>
    /// <param name="_startPoint">起始点</param>
    /// <param name="_endPoint">结束点</param>
    /// <param name="_ignoreList">无视搜索目标</param>
    /// <param name="_isChooseNearest">是否要选择最近的,由于目标选择过程会存在大量的位置调整，建议谨慎开场，否则会造成卡顿</param>
    /// <returns>搜索到的目标</returns>
    public MiddleBornPoint SearchCampToGrab(bool _isPlayer,
        Vector3 _startPoint, Vector3 _endPoint,
        List<MiddleBornPoint> _ignoreList = null, bool _isChooseNearest = false)
    {
        //开始搜索
        MiddleBornPoint _target = null;
        // Holds the smallest squared distance from _startPoint seen so far; squared values keep
        // the same order as real distances without a square root.
        float _nearestX = float.MaxValue;
        for (int _i = 0; _i < allBornPointList.Count; _i++)
        {
            MiddleBornPoint _middleBPinfo = allBornPointList[_i];
            // Null entries and points that are still building are skipped.
            if (_middleBPinfo == null || _middleBPinfo.IsBuilding)
            {
                continue;
            }
            if (_ignoreList != null && _ignoreList.Contains(_middleBPinfo))
            {
                continue;
            }
            // The player skips points in state ISA and the other side skips points in NOTA; points
            // in any other state are open to both.
            if (_isPlayer && _middleBPinfo.CurrentState == MBPSTATE.ISA)
            {
                continue;
            }
            if (!_isPlayer && _middleBPinfo.CurrentState == MBPSTATE.NOTA)
            {
                continue;
            }
            // Only the x coordinate is tested, and it must lie between the two x values; y and z
            // play no part here.
            if (MyMathUtil.IsBetween(_middleBPinfo.transform.position.x, _startPoint.x, _endPoint.x))
            {
                if (_isChooseNearest)
                {
                    float _distance = (_middleBPinfo.transform.position - _startPoint).sqrMagnitude;
                    if (_distance < _nearestX)
                    {
                        _nearestX = _distance;
                        _target = _middleBPinfo;
                    }
                }
                else
                {
                    // Without _isChooseNearest, the first match in list order is returned, which
                    // is cheaper but may not be the closest.
                    _target = _middleBPinfo;
                    break;
                }
            }
        }
        return _target;
    }

    #endregion

    #region Private Method

    //重置基地坐标调整钳合范围目标
    private void CheckBornPoint(List<MiddleBornPoint> list, bool isLeft)
    {
        // The camp point becomes the base point or the held point furthest toward the enemy,
        // whichever is further. For Left, with the base at x=0 and held points at x=200 and x=500,
        // it ends at the point at 500; for Right the smallest x wins instead. Because of >= and
        // <=, a tie goes to the later point in the list.
        Transform bpTransform;
        if (isLeft)
        {
            bpTransform = oriBornPointLeft;
            foreach (MiddleBornPoint compareTf in list)
            {
                if (compareTf.transform.position.x >= bpTransform.position.x)
                {
                    bpTransform = compareTf.transform;
                }
            }
            ResetCampBornPoint(BattleSite.Left, bpTransform);
        }
        else
        {
            bpTransform = oriBornPointRight;
            foreach (MiddleBornPoint compareTf in list)
            {
                if (compareTf.transform.position.x <= bpTransform.position.x)
                {
                    bpTransform = compareTf.transform;
                }
            }
            ResetCampBornPoint(BattleSite.Right, bpTransform);
        }
    }

    //通过单位获得生成点
    public Vector3 GetCreateNormalPoint(bool _isA, bool _useBaseCampPoint, string _unitCode)
    {
        Vector3 target;
        Vector3 oriPoint = BornPointMgr.Instance.GetOriBornPoint(_isA).position;
        BattleSite site = BattleManager.Inst.GetBattleSite(_isA);
        // When the base camp is requested, units spawn at the base whatever points are held.
        if (_useBaseCampPoint)
        {
            target = oriPoint;
        }
        else
        {
            Vector3 campPoint = BornPointMgr.Instance.GetBornPointByCode(_isA, _unitCode).position;
            // A camp point that has moved off the base is pulled 180 units back toward its own
            // side. On Left a camp at x=1000 gives 820, and on Right x=1000 gives 1180; when the
            // camp equals the base, no offset applies.
            if (campPoint != oriPoint)
            {
                if (site == BattleSite.Left)
                {
                    campPoint.x -= 180;
                }
                else
                {
                    campPoint.x += 180;
                }
            }
            target = campPoint;
        }
        // The height is always replaced by a random value from RoadManager, whichever x was
        // chosen, while z comes from the source transform.
        target.y = RoadManager.GetRandomY();
        return target;
    }

    #endregion
}
