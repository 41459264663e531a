/*
 * Moves a ground unit along a list of waypoints each frame and keeps an optional route line and
 * end-of-route marker in step with its progress. Activate turns on Update. Update then either
 * steps toward one waypoint supplied from outside, in map mode (isMaping, taken from the unit's
 * IsONA), or walks the point list by speed times frame time through Travel. Points come in one at
 * a time through AddPathPoint or all at once through SetPathPoints. Both feed AddPoint2PathPoints,
 * which also extends the line and forces a redraw. Reaching the last point snaps the unit onto it,
 * releases the pooled visuals and fires OnArrive; Inactivate and OnDestroy release them as well.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>The move component2.</summary>
public class GroundMoveComponent2 : MoveComponent2D
{
    /// <summary> 绘制占时间间隔</summary>
    private const float DRAW_INTERVAL = 0.2f;

    /// <summary> 移动路径类型</summary>
    private MovePathType pathType;

    /// <summary> 当前时间间隔内是否移动</summary>
    private bool isMaping;

    /// <summary> The map next way point.</summary>
    private Vector3 mapNextWayPoint;

    /// <summary> The move dir.</summary>
    private Vector3 moveDir;

    /// <summary> The my circle.</summary>
    private TargetCircle myCircle;

    // path
    /// <summary> 路径点</summary>
    private List<Vector3> pathPoints = new List<Vector3>();

    /// <summary> 下一个 路径点 index</summary>
    private int nextWaypointIndex;

    /// <summary> 上一次 发送 绘制 时间</summary>
    private float lastReDrawTime;

    /// <summary> 更新之前的路径</summary>
    private bool temporaryUpdatePath;

    // 缩略线
    /// <summary> The point line.</summary>
    private PathPointLine pointLine;

    /// <summary> The distance to travel.</summary>
    private float distanceToTravel;

    /// <summary> The distance to waypoint.</summary>
    private float distanceToNextWaypoint;

    /// <summary> The pre position.</summary>
    private Vector3 prePosition;

    /// <summary>
    /// 上一次移动时间
    /// </summary>
    private float lastChangePosTime;

    /// <summary>
    /// reset
    /// </summary>
    private void ReDrawLine()
    {
        // Redrawing only happens after DrawPath(true) has set isDrawing; otherwise the line stays
        // as it is.
        if (!isDrawing)
        {
            return;
        }

        // Once every waypoint has been consumed, the line and marker are removed and isDrawing is
        // cleared, so later calls return at the first check.
        if (AtEndOfPath)
        {
            DontDrawPath();
            return;
        }
        if (pointLine != null)
        {
            // The line already holds every point, from ActivePointLine and AddPoint2PathPoints, so
            // only the progress index and the point count minus three are passed (10 points give
            // 7).
            pointLine.Draw(nextWaypointIndex, pathPoints.Count - 3);
        }
    }

    /// <summary>
    /// Donts the draw path.
    /// </summary>
    private void DontDrawPath()
    {
        // The visuals are hidden even when no line is being drawn, so a marker shown through
        // ShowCircle is released too.
        HidePathRoad();

        if (!isDrawing)
        {
            return;
        }
        isDrawing = false;
    }

    /// <summary>
    /// Shows the circle.
    /// </summary>
    /// <param name='num'>
    /// Number.
    /// </param>
    public override void ShowCircle(int num)
    {
        // Ignored before Activate and after Inactivate; with no path points there is no end point
        // to mark.
        if (!isActivated)
        {
            return;
        }
        if (pathPoints.Count > 0)
        {
            // The marker is taken from the object pool once and reused until HidePathRoad drops
            // it; it always sits on the last path point.
            if (myCircle == null)
            {
                GameObject go = ObjectPoolManager.createPooled(RoadManager.TargetCircle);
                myCircle = go.GetComponent<TargetCircle>();
            }
            myCircle.ShowAt(num, pathPoints[pathPoints.Count - 1]);
        }
    }

    /// <summary>
    /// Hides the path road.
    /// </summary>
    private void HidePathRoad()
    {
        // References are nulled after release, so the next ShowCircle or ActivePointLine fetches
        // fresh objects instead of reusing returned ones.
        if (myCircle != null)
        {
            myCircle.Hide();
            myCircle = null;
        }
        if (pointLine != null)
        {
            pointLine.Disactive();
            pointLine = null;
        }
    }
    
    /// <summary>
    /// Draws the path.
    /// </summary>
    /// <param name='_isDrawing'>
    /// Is drawing.
    /// </param>
    public override void DrawPath(bool _isDrawing)
    {
        base.DrawPath(_isDrawing);
        // Paths given through SetPathPoints are never drawn, and nothing is drawn when Activate
        // was called with drawing off.
        if (!drawPath || pathType == MovePathType.Setted)
        {
            return;
        }
        // A grouped unit (GroupID 0 or more) draws only if it is at index 0 of its group; other
        // members always take the hide branch.
        if (movUnit.GroupID >= 0 && movUnit.Index != 0)
        {
            _isDrawing = false;
        }
        if (_isDrawing == false)
        {
            DontDrawPath();
        }
        else {
            isDrawing = _isDrawing;
            ActivePointLine();
        }
    }

    /// <summary>
    /// Actives the point line.
    /// </summary>
    private void ActivePointLine()
    {
        // The line is created once, lazily, and filled with every point collected so far, because
        // points may have been added before drawing was turned on; with no RoadManager instance
        // there is no line.
        if (pointLine == null)
        {
            if (RoadManager.Inst != null)
            {
                pointLine = RoadManager.Inst.GetLine();
            }
            if (pointLine != null)
            {
                for (int i = 0; i < pathPoints.Count; i++)
                {
                    pointLine.AddPoint(i, pathPoints[i]);
                }
            }
        }
    }
	
    /// <summary>
    /// Raises the awake event.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        _transform = this.transform;
        // Kept disabled so Update does not run until Activate supplies the unit.
        this.enabled = false;
    }
	
    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        // While moving, the line is redrawn at most once per DRAW_INTERVAL (0.2 s); while stopped,
        // it is redrawn only in a frame in which points were added.
        if (drawPath)
        {
            if (isMoving)
            {
                if (Time.time - lastReDrawTime > DRAW_INTERVAL)
                {
                    lastReDrawTime = Time.time;
                    ReDrawLine();
                }
            }
            else if (temporaryUpdatePath)
            {
                ReDrawLine();
            }
        }
        // Map mode takes precedence and runs even when not moving, because Update_PathPoints_Map
        // can start the unit itself.
        if (isMaping)
        {
            Update_PathPoints_Map();
        }
        else if (isMoving)
        {
            Update_PathPoints();
        }
        // Cleared each frame, so a stopped unit redraws once per batch of added points.
        temporaryUpdatePath = false;
    }
    
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    private void OnDestroy()
    {
        HidePathRoad();
    }
	
    /// <summary>
    /// Activate the specified _movUnit and _drawPath.
    /// </summary>
    /// <param name='_movUnit'>
    /// Unit
    /// </param>
    /// <param name='_drawPath'>
    /// Is draw path
    /// </param>
    public override void Activate(GroundMovableUnit _movUnit, bool _drawPath)
    {
        // Activation resets the drawing state but keeps the existing path points and progress
        // index; the line only appears after a later DrawPath(true).
        isActivated = true;
        movUnit = _movUnit;
        drawPath = _drawPath;
        isMaping = movUnit.IsONA;
        isDrawing = false;
        enabled = true;
    }
    
    /// <summary>
    /// Inactivate this instance.
    /// </summary>
    public override void Inactivate()
    {
        // Visuals are released before the base clears the flags, and the disabled component stops
        // calling Update.
        HidePathRoad();
        base.Inactivate();
        enabled = false;
    }
    
    /// <summary>
    /// Starts the move.
    /// </summary>
    public override void StartMove()
    {
        // Faces the unit toward the first remaining point that differs from its position; at (0,0)
        // with points (0,0) and (5,2), dir.x is 5, so RIGHT. If every point equals the position,
        // dir stays zero and facing is kept.
        isMoving = true;
        if (pathPoints.Count > 0)
        {
            Vector3 dir = Vector3.zero;
            for (int i = nextWaypointIndex; i < pathPoints.Count; i++)
            {
                if (pathPoints[i] != _transform.position)
                {
                    dir = pathPoints[i] - _transform.position;
                    break;
                }
            }
            JudgeMoveDir(dir.x);
        }
    }
    
    /// <summary>
    /// Stops the move.
    /// </summary>
    public override void StopMove()
    {
        isMoving = false;
    }
	
    /// <summary>
    /// Clears the path.
    /// </summary>
    public override void ClearPath()
    {
        // With an empty list and index 0, AtEndOfPath reads true straight away.
        pathPoints.Clear();
        nextWaypointIndex = 0;
        DontDrawPath();
    }
	
    /// <summary>
    /// Add the path point.
    /// </summary>
    /// <param name='_point'>
    /// Point.
    /// </param>
    public override void AddPathPoint(Vector3 _point)
    {
        pathType = MovePathType.Added;
        // The point takes the unit's own z, so snapping the transform onto a waypoint in Travel
        // does not change the unit's depth.
        _point.z = _transform.position.z;
        AddPoint2PathPoints(_point);
    }
	
    /// <summary>
    /// 设置路径点
    /// </summary>
    /// <param name="_points"></param>
    public override void SetPathPoints(Vector3[] _points)
    {
        pathType = MovePathType.Setted;
        base.SetPathPoints(_points);
        pathPoints.Clear();
        nextWaypointIndex = 0;
        foreach (Vector3 var in _points)
        {
            AddPoint2PathPoints(var);
        }
    }
    
    /// <summary>
    /// Adds the point points.
    /// </summary>
    /// <param name='_point'>
    /// Point.
    /// </param>
    private void AddPoint2PathPoints(Vector3 _point)
    {
        pathPoints.Add(_point);
        if (drawPath && pointLine != null)
        {
            pointLine.AddPoint(pathPoints.Count - 1, _point);
        }
        if (drawPath)
        {
            // Pushes the last redraw time more than DRAW_INTERVAL into the past; at Time.time 10
            // it becomes 8.8, and 1.2 > 0.2 makes the next moving frame redraw at once.
            lastReDrawTime = Time.time - DRAW_INTERVAL - 1;
        }
        // Also covers a stopped unit, whose Update redraws only when this flag is set.
        temporaryUpdatePath = true;
    }
    
    /// <summary>
    /// 获取是否在路上
    /// </summary>
    /// <returns>If igs not AtEndOfPath, return true, else return false</returns>
    public override bool IsOnTheWay()
    {
        return !AtEndOfPath;
    }
    
    /// <summary>
    /// 获取下个路径点
    /// </summary>
    /// <returns>The next way point.</returns>
    public override Vector3 GetNextWayPoint()
    {
        if (isMoving && !AtEndOfPath)
        {
            // Only reached while moving with a waypoint left; otherwise the current position is returned instead.
            return pathPoints[nextWaypointIndex];
        }
        return _transform.position;
    }
    
    /// <summary>
    /// 设置下一个路径点
    /// </summary>
    /// <param name="_nextPoint"></param>
    public override void SetNextWayPoint(Vector3 _nextPoint)
    {
        // Only map mode reads this target, in Update_PathPoints_Map and ArrivedMapNextWayPoint.
        mapNextWayPoint = _nextPoint;
    }
    
    /// <summary>
    /// 是不是终点
    /// </summary>
    public bool AtEndOfPath
    {
        get
        {
            // Also true for an empty path, since 0 >= 0.
            return nextWaypointIndex >= pathPoints.Count;
        }
    }
    
    /// <summary>
    /// 距离下一个路径点
    /// </summary>
    /// <returns>The to next waypoint.</returns>
    private float DistanceToNextWaypoint()
    {
        if (nextWaypointIndex >= pathPoints.Count)
        {
            return 0f;
        }
        // Distance is measured in the x-y plane only; z is dropped.
        Vector3 pos = pathPoints[nextWaypointIndex] - _transform.position;
        pos.z = 0;
        return pos.magnitude;
    }
    
    #region Move
    
    /// <summary>
    /// 按照最短路径移动规则更新路径点
    /// </summary>
    private void Update_PathPoints()
    {
        // The frame's travel budget is unit speed times frame time.
        Travel(movUnit.Speed * Time.deltaTime);
    }

    /// <summary>
    /// Travel the specified _distance.
    /// </summary>
    /// <param name='_distance'>
    /// Distance.
    /// </param>
    private void Travel(float _distance)
    {
        if (AtEndOfPath)
        {
            // Already at the end: while the unit still counts as moving, OnArrive fires again
            // every frame until it is stopped.
            if (isMoving && OnArrive != null)
            {
                OnArrive();
            }
            return;
        }

        distanceToTravel = _distance;
        prePosition = _transform.position;
        distanceToNextWaypoint = DistanceToNextWaypoint();

        // Whole waypoints are consumed while the budget exceeds them; with a budget of 5 and
        // waypoints 3 and then 4 away, the unit snaps to the first (2 left), then 4 is not less
        // than 2, so it moves 2 toward the second. An exact hit is not consumed here; the else
        // branch moves the full distance onto the point and the index advances on the next frame.
        while (distanceToNextWaypoint < distanceToTravel && !AtEndOfPath)
        {
            distanceToTravel -= distanceToNextWaypoint;
            _transform.position = pathPoints[nextWaypointIndex];
            nextWaypointIndex++;
            distanceToNextWaypoint = DistanceToNextWaypoint();
        }

        if (AtEndOfPath)
        {
            // Snaps exactly onto the final point; the visuals are released only when an OnArrive
            // handler is set.
            if (pathPoints.Count > 0)
            {
                _transform.position = pathPoints[pathPoints.Count - 1];
            }
            if (OnArrive != null)
            {
                HidePathRoad();
                OnArrive();
            }
        }
        else
        {
            // The direction is flattened to the x-y plane so movement keeps the current depth.
            moveDir = pathPoints[nextWaypointIndex] - _transform.position;
            moveDir.z = 0;
            _transform.position += moveDir.normalized * distanceToTravel;

            // Facing follows the actual x change over this frame, including any waypoint snaps.
            JudgeMoveDir(_transform.position.x - prePosition.x);
        }
    }

    /// <summary>
    /// ONA按照地图路径点更新路径点
    /// </summary>
    private void Update_PathPoints_Map()
    {
        // Dead units are never moved in map mode.
        if (movUnit.CurState == UnitState.Die)
        {
            return;
        }
        if (!ArrivedMapNextWayPoint())
        {
            // An idle unit with a target still ahead is put back into its move state here.
            if (!isMoving && movUnit.CurState == UnitState.Idle)
            {
                movUnit.StartMove();
            }
            prePosition = _transform.position;
            moveDir = mapNextWayPoint - _transform.position;
            moveDir.z = 0;
            distanceToNextWaypoint = moveDir.magnitude;
            distanceToTravel = movUnit.Speed * Time.deltaTime;

            // A step that would reach or overshoot the target lands exactly on it; facing is not
            // updated in that case.
            if (distanceToTravel >= distanceToNextWaypoint)
            {
                _transform.position = mapNextWayPoint;
            }
            else
            {
                _transform.position += moveDir.normalized * distanceToTravel;
                JudgeMoveDir(_transform.position.x - prePosition.x);
            }
            // Records the last frame in which the unit moved, for the idle delay below.
            lastChangePosTime = Time.time;
        }
        else
        {
            // 要离开时，恢复idle动作
            if (movUnit.CurState == UnitState.Move && Time.time - lastChangePosTime > DRAW_INTERVAL)
            {
                movUnit.StartIdle();
            }
        }
    }

    protected override bool ArrivedMapNextWayPoint()
    {
        // Only x and y are compared; a squared distance under 0.01 means within 0.1 units.
        if(Vector2.SqrMagnitude((Vector2)(mapNextWayPoint - _transform.position)) < 0.01f)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Judges the move dir.
    /// </summary>
    /// <param name='_deltaX'>
    /// _delta x.
    /// </param>
    private void JudgeMoveDir(float _deltaX)
    {
        // Facing changes only while the unit is in its Move state; a zero delta keeps the current
        // facing.
        if (_deltaX == 0 || movUnit.CurState != UnitState.Move)
        {
            return;
        }
        if (_deltaX > 0)
        {
            movUnit.ResetMoveDir(UnitDirection.RIGHT);
        }
        else
        {
            movUnit.ResetMoveDir(UnitDirection.LEFT);
        }
    }
    #endregion
    
    /// <summary>
    /// To the robot.
    /// </summary>
    public void ToRobot()
    {
        // Leaves map mode for good; Update then walks the path points whenever isMoving is set.
        isMaping = false;
    }
}
