/*
 * Keeps the road's vertical extent and horizontal landmarks in static fields, so any code can
 * query them without an instance. Awake places the roadUp and roadBottom children at fixed local
 * offsets and caches their world y as the road's top and bottom. The x landmarks come from
 * SetLeftBornPoint and SetRightBornPoint, which derive the bounds, base-camp, finish and assault
 * points from each born point. The instance also pools PathPointLine objects and scrolls the
 * shared path-line material every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadManager : MonoBehaviour
{
    private const int OffsetToBaseCamp = 300; // 离基地的阵地偏移距离
    private const int OffsetBornPointToBound = 75; // 出生点距离边界偏移

    public Transform roadUp;
    public Transform roadBottom;

    private static float roadUpY;
    public static float RoadUpY { get { return roadUpY; } }

    private static float roadBottomY;
    public static float RoadBottomY { get { return roadBottomY; } }

    public static float RoadCenterY { get { return (roadUpY+roadBottomY)*0.5f; }}

    // 场地的左右边界
    private static float leftBound;         // 场地左边界
    private static float rightBound;        // 场地右边界
    private static float leftBCPoint;       // 场地左边界的阵地点(如果基地在左)
    private static float rightBCPoint;      // 右
    private static float leftFinish;        // 场地左边羌虐到胜利的点
    private static float rightFinish;       // 场地右边羌虐到胜利的点
    private static float leftBornPoint;     // 左出生点
    private static float rightBornPoint;    // 右出生点
    private static float leftAssult;        // 左冲锋区
    private static float rightAssult;       // 右冲锋区


    public static float LeftBound { get { return leftBound; } }
    public static float RightBound { get { return rightBound; } }
    public static float LeftBCPoint { get { return leftBCPoint; } }
    public static float RightBCPoint { get { return rightBCPoint; } }
    public static float LeftFinish { get { return leftFinish; } }
    public static float RightFinish { get { return rightFinish; } }
    public static float LeftBornPoint { get { return leftBornPoint; } }
    public static float RightBornPoint { get { return rightBornPoint; } }
    public static float LeftAssult { get { return leftAssult; } }
    public static float RightAssult { get { return rightAssult; } }


    /// <summary>
    /// Each landmark builds on the previous one. E.g. a born point at -600 gives leftBound -675,
    /// leftBCPoint -375, leftFinish -375 plus arriveCampDis, and leftAssult 10 less than that.
    /// </summary>
    public static void SetLeftBornPoint(float _leftBornPoint)
    {
        leftBornPoint = _leftBornPoint;
        leftBound = _leftBornPoint - OffsetBornPointToBound;
        leftBCPoint = leftBound + OffsetToBaseCamp;
        leftFinish = leftBCPoint + EtceteraValue.arriveCampDis;
        leftAssult = leftFinish - 10;
    }

    /// <summary>
    /// Mirrors SetLeftBornPoint, with every offset applied in the opposite direction.
    /// </summary>
    public static void SetRightBornPoint(float _rightBornPoint)
    {
        rightBornPoint = _rightBornPoint;
        rightBound = _rightBornPoint + OffsetBornPointToBound;
        rightBCPoint = rightBound - OffsetToBaseCamp;
        rightFinish = rightBCPoint - EtceteraValue.arriveCampDis;
        rightAssult = rightFinish + 10;
    }


    //--------------------------------------------------------------------
    public static RoadManager _inst;
    /// <summary>
    /// Finds an existing RoadManager in the scene, or creates one on a new GameObject if none
    /// exists.
    /// </summary>
    public static RoadManager Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = (RoadManager)FindObjectOfType(typeof(RoadManager));

                if (_inst == null)
                {
                    GameObject go = new GameObject("RoadManager");
                    _inst = go.AddComponent<RoadManager>();
                }
            }
            return _inst;
        }
    }

    private List<PathPointLine> lineList = new List<PathPointLine>();

    /// <summary>
    /// Hands back the first inactive pooled line, or creates and pools a new one; either way Active
    /// is called before returning.
    /// </summary>
    public PathPointLine GetLine()
    {
        PathPointLine line = null;

        foreach (PathPointLine l in lineList)
        {
            if (!l.IsActive)
            {
                line = l;
                break;
            }
        }

        if (line == null)
        {
            line = new PathPointLine();
            lineList.Add(line);
        }

        line.Active();
        return line;
    }

    static Material lineMaterial;
    public static Material LineMaterial
    {
        get
        {
            if (lineMaterial == null)
            {
                LoadLineMaterial();
            }

            return lineMaterial;

        }
    }

    static GameObject targetCircle;
    public static GameObject TargetCircle
    {
        get
        {
            if (targetCircle == null)
            {
                // Returns the loaded prefab asset itself; callers must instantiate it to place
                // copies.
                targetCircle = (GameObject) Resources.Load("Prefab/Others/targetCircle");
            }
            return targetCircle;
        }
    }


    private static void LoadLineMaterial()
    {
        if (lineMaterial == null)
        {
            lineMaterial = Resources.Load("Material/PathLine") as Material;
        }
    }

    private Vector2 lineTextureOffset = Vector2.zero;


    void Awake()
    {
        // Only the first instance becomes _inst; a later one does not replace it.
        if (_inst == null)
        {
            _inst = this;
        }

        // The local positions are written only after the null check below passes.
        if (roadBottom == null || roadUp == null)
        {
            MyDebug.Debug.LogError("Please Set Road");
        }
        else
        {
            roadUp.transform.localPosition = new Vector3(0, 50, 0);
            roadBottom.transform.localPosition = new Vector3(0, -250, 0);

            roadUpY = roadUp.position.y;
            roadBottomY = roadBottom.position.y;
            // Every Y check in this class assumes roadUpY lies above roadBottomY.
            if (roadUpY <= roadBottomY)
            {
                MyDebug.Debug.LogError("Road Set Error , roadUpY must larger than roadBottomY!!!");
            }
        }

        lineOffset = 1.0f;
    }

    private float lineOffset;
    void Update()
    {
        // Negated fractional part of Time.time, running from 0 toward -1 once per second; e.g. at
        // 3.25 s it is -0.25, so the texture scrolls continuously.
        lineOffset = (Time.time - (int)Time.time) * -1;

        lineTextureOffset.x = lineOffset;

        LineMaterial.mainTextureOffset = lineTextureOffset;
    }

    void OnDestroy()
    {
        lineList.Clear();
        // The static road values are kept; only the instance reference is cleared, so the next
        // Inst access searches or creates again.
        _inst = null;
    }

    public static Vector3 ClampPoint(Vector3 _point)
    {
        if (_point.y > roadUpY)
        {
            // Subtracts up to one unit of jitter below the limit, so a clamped point stays inside
            // the road.
            _point.y = roadUpY - Random.value;
        }
        else if (_point.y < roadBottomY)
        {
            // Same jitter of up to one unit, applied above the bottom edge.
            _point.y = roadBottomY + Random.value;
        }

        return _point;
    }

    public static float GetRandomY()
    {
        float y = Random.Range(roadBottomY, roadUpY);
        return y;
    }

    public static bool IsValid_Y(float _y)
    {
        // Both edges count as valid.
        if (_y > roadUpY || _y < roadBottomY) return false;

        return true;
    }

    /// <summary>
    /// 检测Y坐标是否满足机枪和小人的放置
    /// </summary>
    /// <param name="_y"></param>
    /// <returns>
    /// 0 可以放置机枪和小人
    /// 1 可以放置机枪
    /// -1 都不可以放置
    /// </returns>
    public static int SupportWeapon_Y(float _y)
    {
        // Checked from the top down: above RoadUpY + 40 returns 1, and anything else above
        // RoadBottomY returns 0, including the band just above the road. E.g. with RoadUpY 50 and
        // RoadBottomY -250, y = 100 gives 1, y = 60 gives 0 and y = -300 gives -1.
        if (_y > roadUpY + 40f)
        {
            return 1;
        }

        if (_y > roadBottomY)
        {
            return 0;
        }

        return -1;
    }
}
