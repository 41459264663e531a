/*
 * Base for unit movement components: it holds the flags and the OnArrive callback shared with
 * subclasses and gives empty or neutral defaults for every hook. The subclass assigns _transform
 * in its own Awake and fills in the path handling. [RequireComponent] makes Unity add a BasicUnit
 * to the same object.
 */
using UnityEngine;

/// <summary>The move component2 d.</summary>
[RequireComponent(typeof(BasicUnit))]
public class MoveComponent2D : MonoBehaviour
{
    /// <summary>
    /// 目标位置物体
    /// </summary>
    protected Transform _transform;

    /// <summary> The move unit.</summary>
    protected GroundMovableUnit movUnit;

    /// <summary> The is moving.</summary>
    protected bool isMoving;
    
    /// <summary> Gets a value indicating whether this instance is activated.</summary>
    protected bool isActivated;
    
    /// <summary> The draw path.</summary>
    protected bool drawPath;
    
    /// <summary> The is drawing.</summary>
    protected bool isDrawing;
   
    /// <summary>
    /// 到达目的点调用
    /// </summary>
    public VoidEventDelegate OnArrive;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public virtual void Awake()
    {
    }

    /// <summary>
    /// 激活移动 
    /// </summary>
    /// <param name="_movUnit">Mov unit.</param>
    /// <param name="_drawPath">What de draw</param>
    public virtual void Activate(GroundMovableUnit _movUnit, bool _drawPath)
    {
    }

    /// <summary>
    /// 取消激活
    /// </summary>
    public virtual void Inactivate()
    {
        // Only flags are cleared here; subclasses release their own visuals before calling this.
        isMoving = false;
        isActivated = false;
        drawPath = false;
        isDrawing = false;
    }
    
    /// <summary>
    /// 增加路径点
    /// </summary>
    /// <param name="_point">_point</param>
    public virtual void AddPathPoint(Vector3 _point)
    {
    }

    /// <summary>
    /// 设置路径点
    /// </summary>
    /// <param name="_points">_points</param>
    public virtual void SetPathPoints(Vector3[] _points)
    {
    }
    
    /// <summary>
    /// 清除路径点
    /// </summary>
    public virtual void ClearPath()
    {
    }
    
    /// <summary>
    /// 绘制路径
    /// </summary>
    /// <param name="_isDrawing">路径推荐点绘制路径 是否显示</param>
    public virtual void DrawPath(bool _isDrawing)
    {
    }
    
    /// <summary>
    /// 是否移动
    /// </summary>
    public virtual void StopMove()
    {
    }
    
    /// <summary>
    /// 设置移动状态
    /// </summary>
    public virtual void StartMove()
    {
    }
    
    /// <summary>
    /// 显示路径推荐点
    /// </summary>
    /// <param name="num"></param>
    public virtual void ShowCircle(int num)
    {
    }
    
    /// <summary>
    /// 获取是否在路上
    /// </summary>
    /// <returns></returns>
    public virtual bool IsOnTheWay()
    {
        // By default a unit is never reported as travelling a path.
        return false;
    }
    
    /// <summary>
    /// 获取下个路径点
    /// </summary>
    /// <returns></returns>
    public virtual Vector3 GetNextWayPoint()
    {
        // Relies on a subclass having assigned _transform.
        return _transform.position;
    }
    
    /// <summary>
    /// 设置下个路径点
    /// </summary>
    /// <param name="_nextPoint"></param>
    public virtual void SetNextWayPoint(Vector3 _nextPoint)
    {
    }
    
    /// <summary>
    /// 判断是否到达地图路径点
    /// </summary>
    /// <returns></returns>
    protected virtual bool ArrivedMapNextWayPoint()
    {
        // By default the map waypoint counts as reached, so nothing would move toward it.
        return true;
    }
}
