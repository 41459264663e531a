/*
 * Plans ground moves around the battlefield's obstacles. Obstacles register while enabled. A unit
 * may pass some kinds (GetIgnoreObstacle: soldiers climb fences, aircraft fly over all).
 * FindPath goes straight when nothing is in the way, else around each obstacle met, on its shorter
 * side; FindValidPoint moves a point out of an obstacle towards a side; DirectionPath leads to the
 * far end of the road in a direction; DetectObstaclePolygon tells which obstacle a point is in.
 */
using System.Collections.Generic;
using Soldier.Data;
using UnityEngine;

public class ObstacleManager
{
    public const int OBSTACLE_BLOCK = 1;    // walls, wrecks: only aircraft pass
    public const int OBSTACLE_FENCE = 2;    // fences, tank traps: soldiers pass

    private const int MAX_DETOURS = 8;

    private static ObstacleManager _instance;
    public static ObstacleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ObstacleManager();
            }
            return _instance;
        }
    }

    private List<ObstaclePolygon> obstacles = new List<ObstaclePolygon>();

    public void Register(ObstaclePolygon _obstacle)
    {
        if (!obstacles.Contains(_obstacle))
        {
            obstacles.Add(_obstacle);
        }
    }

    public void Unregister(ObstaclePolygon _obstacle)
    {
        obstacles.Remove(_obstacle);
    }

    public int GetIgnoreObstacle(string _unitCode)
    {
        switch (BasicAttrManager.instance.GetUnitCategory(_unitCode))
        {
            case ArmyCategory.AIRFORCE:
                return OBSTACLE_BLOCK | OBSTACLE_FENCE;
            case ArmyCategory.SOLDIERS:
                return OBSTACLE_FENCE;
            default:
                return 0;
        }
    }

    public ObstaclePolygon DetectObstaclePolygon(Vector3 _point, int _ignoreObstacle)
    {
        foreach (ObstaclePolygon o in obstacles)
        {
            if (o != null && o.IsBlocking(_ignoreObstacle) && o.Contains(_point))
            {
                return o;
            }
        }
        return null;
    }

    public List<Vector3> FindPath(Vector3 _start, Vector3 _end, int _ignoreObstacle)
    {
        List<Vector3> path = new List<Vector3>();
        path.Add(_start);
        _end.z = _start.z;

        Vector3 cur = _start;
        List<ObstaclePolygon> passed = new List<ObstaclePolygon>();
        for (int i = 0; i < MAX_DETOURS; i++)
        {
            ObstaclePolygon o = FirstInTheWay(cur, _end, _ignoreObstacle, passed);
            if (o == null)
            {
                break;
            }
            passed.Add(o);
            List<Vector3> around = o.FindPath(cur, _end);
            // The first and last entries are cur and _end themselves.
            for (int k = 1; k < around.Count - 1; k++)
            {
                path.Add(around[k]);
            }
            cur = path[path.Count - 1];
        }
        path.Add(_end);
        return path;
    }

    public Vector3 FindValidPoint(Vector3 _point, int _ignoreObstacle, BattleSite _site)
    {
        for (int i = 0; i < MAX_DETOURS; i++)
        {
            ObstaclePolygon o = DetectObstaclePolygon(_point, _ignoreObstacle);
            if (o == null)
            {
                break;
            }
            _point.x = _site == BattleSite.Left ? o.MinX - ObstaclePolygon.MARGIN : o.MaxX + ObstaclePolygon.MARGIN;
        }
        return RoadManager.ClampPoint(_point);
    }

    public List<Vector3> DirectionPath(Vector3 _start, BattleSite _site, UnitDirection _dir, int _ignoreObstacle)
    {
        Vector3 end = _start;
        end.x = _dir == UnitDirection.RIGHT ? RoadManager.RightBound : RoadManager.LeftBound;
        end = FindValidPoint(end, _ignoreObstacle, _site);
        return FindPath(_start, end, _ignoreObstacle);
    }

    ObstaclePolygon FirstInTheWay(Vector3 _from, Vector3 _to, int _ignoreObstacle, List<ObstaclePolygon> _passed)
    {
        ObstaclePolygon nearest = null;
        float nearestDis = float.MaxValue;
        foreach (ObstaclePolygon o in obstacles)
        {
            if (o == null || _passed.Contains(o) || !o.IsBlocking(_ignoreObstacle) || !o.Crosses(_from, _to))
            {
                continue;
            }
            Vector3 d = o.Centre - _from;
            d.z = 0f;
            if (d.sqrMagnitude < nearestDis)
            {
                nearestDis = d.sqrMagnitude;
                nearest = o;
            }
        }
        return nearest;
    }
}
