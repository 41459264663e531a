/*
 * Twice a second, scans the owner's own side for friendly units of the watched categories and
 * reports each as entering or leaving a box centred on this object; subclasses decide what
 * entering and leaving do. Init must run first: it sets the owner, side and transform and empties
 * the watched categories and tracked units, so subclasses add their categories after calling it.
 * OnUnitDie stops the scans by clearing isAlive. The box spans range horizontally and range times
 * heightMu vertically on each side.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 群体效果组件
/// </summary>
public class AreaEffectComponent : MonoBehaviour
{
    protected const float detectedInterval = 0.5f;

    /// <summary>
    /// Vertical reach is 0.6 of horizontal reach; with the default range of 100 the box covers ±100
    /// in x and ±60 in y.
    /// </summary>
    private const float heightMu = 0.6f;

    /// <summary>
    /// 所属 阵营
    /// </summary>
    protected bool isA;

    /// <summary>
    /// 单位 代码
    /// </summary>
    protected string unitCode;

    protected BasicUnit owner;

    /// <summary>
    /// 上次检测时间
    /// </summary>
    protected float lastDetectedTime;

    /// <summary>
    /// The trans.
    /// </summary>
    protected Transform trans;

    /// <summary>
    /// 处于影响范围内的单位
    /// </summary>
    protected List<BasicUnit> nearUnits = new List<BasicUnit>();

    /// <summary>
    /// 始终 检查的 兵种类型
    /// </summary>
    protected List<ArmyCategory> careCategory = new List<ArmyCategory>();

    /// <summary>
    /// 范围
    /// </summary>
    protected float range = 100;

    /// <summary>
    /// 组件 是否可用
    /// </summary>
    protected bool isAlive = true;

    /// <summary>
    /// Init with the specified _owner.
    /// </summary>
    /// <param name='_owner'>
    /// Owner unit.
    /// </param>
    public virtual void Init(BasicUnit _owner)
    {
        owner = _owner;
        unitCode = owner.UnitCode;
        isAlive = true;
        isA = owner.IsA;
        // Left empty here, so until a subclass adds categories no unit is ever reported.
        careCategory.Clear();
        lastDetectedTime = Time.time;
        trans = this.transform;
        nearUnits.Clear();
    }

    /// <summary>
    /// 单位 死亡回调
    /// </summary>
    public virtual void OnUnitDie()
    {
        isAlive = false;
    }

    /// <summary>
    /// 设置 作用 范围
    /// </summary>
    /// <param name="range">Range.</param>
    public void SetRange(float range)
    {
        this.range = range;
    }
    
    /// <summary>
    /// 实施效果
    /// </summary>
    /// <param name="_bu"></param>
    protected virtual void OnUnitEnterArea(BasicUnit _bu)
    {
    }

    /// <summary>
    /// 单位 退出效果 作用 范围
    /// </summary>
    /// <param name="_bu"></param>
    protected virtual void OnUnitExitArea(BasicUnit _bu)
    {
    }
    
    /// <summary>
    /// 监测 己方靠近 的单位
    /// </summary>
    private void DetectFriend()
    {
        // The owner's side flag picks which manager list counts as friends.
        List<BasicUnit> myList = isA ? UnitManager2D.Instance.UnitListA : UnitManager2D.Instance.UnitListB;
        BasicUnit friend = null;
        for (int i = 0; i < myList.Count; i++)
        {
            friend = myList[i];
            // The owner is never affected by its own area.
            if (friend == owner) continue;
            if (friend != null && IsCareCategory(friend.Category))
            {
                Vector3 dif = trans.position - friend.transform.position;
                dif.z = 0;

                // Enter or exit is called on every scan for every watched unit, whether or not its
                // state changed, so handlers have to tolerate repeated calls.
                if (Mathf.Abs(dif.x) < range && Mathf.Abs(dif.y) < range * heightMu)
                {
                    OnUnitEnterArea(friend);
                }
                else
                {
                    OnUnitExitArea(friend);
                }
            }
            else if (friend == null && nearUnits.Contains(friend))
            {
                nearUnits.Remove(friend);
            }
        }
    }

    /// <summary>
    /// 判断兵种 是否 关注兵种
    /// </summary>
    /// <param name="_cat"></param>
    /// <returns></returns>
    private bool IsCareCategory(ArmyCategory _cat)
    {
        return careCategory.Contains(_cat);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected void Update()
    {
        // The first scan comes just over 0.5 s after Init, since Init stamps the detection time.
        if (isAlive && Time.time - lastDetectedTime > detectedInterval)
        {
            DetectFriend();
            lastDetectedTime = Time.time;
        }
    }

    /// <summary>
    /// Raises the draw gizmos event.
    /// </summary>
    private void OnDrawGizmos()
    {
        // The gizmo draws the same box that the detection test uses.
        Gizmos.DrawWireCube(this.transform.position, new Vector3(2 * range, 2 * range * heightMu, 1));
    }
}
