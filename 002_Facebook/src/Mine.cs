/*
 * A land mine laid by an engineer. Five times a second it looks for an enemy ground unit standing
 * on it; one that does (or a bomb falling on it) sets it off: every enemy ground unit within the
 * blast range takes its damage and the mine is gone. In PvP only this side's own units set off
 * the other side's mines here; the other player reports when ours go off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mine : MonoBehaviour
{
    public const float TRIGGER_RANGE = 40f;
    public const float BLAST_RANGE = 120f;
    private const float CHECK_INTERVAL = 0.2f;

    private bool isA;
    private int uniqueID;
    private int damage;
    private int level;
    private float lastCheckTime;
    private bool exploded;

    public bool IsA { get { return isA; } }
    public int UniqueID { get { return uniqueID; } }
    public int Damage { get { return damage; } }
    public int Level { get { return level; } }

    public void Init(bool _isA, int _uniqueID, int _damage, int _level)
    {
        isA = _isA;
        uniqueID = _uniqueID;
        damage = _damage;
        level = _level;
        exploded = false;
    }

    void Update()
    {
        if (exploded || Time.time - lastCheckTime < CHECK_INTERVAL)
        {
            return;
        }
        lastCheckTime = Time.time;

        // In PvP our own mines are set off by the other player's report, not by the copies of
        // their units here.
        if (isA && GlobalStateKeeper.Instance.IsPVP())
        {
            return;
        }
        List<BasicUnit> enemies = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        foreach (BasicUnit unit in enemies)
        {
            if (IsGroundUnitInRange(unit, TRIGGER_RANGE))
            {
                if (GlobalStateKeeper.Instance.IsPVP())
                {
                    NetworkManager_F.Instance.SendTriggerMine(this, unit.gameObject.name);
                }
                Explode();
                return;
            }
        }
    }

    public void ExplodeByBomb()
    {
        if (exploded)
        {
            return;
        }
        if (GlobalStateKeeper.Instance.IsPVP())
        {
            NetworkManager_F.Instance.SendMineSweep(this);
        }
        Explode();
    }

    public void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;

        List<BasicUnit> enemies = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        List<BasicUnit> hit = new List<BasicUnit>();
        foreach (BasicUnit unit in enemies)
        {
            if (IsGroundUnitInRange(unit, BLAST_RANGE))
            {
                hit.Add(unit);
            }
        }
        foreach (BasicUnit unit in hit)
        {
            unit.BeAttack(damage, "mine");
        }
        ExplosionManager.instance.MakeExpEffect(ExplosionType.BZD, transform.position, Quaternion.identity, 1f);
        Remove();
    }

    /// <summary>Takes the mine away without a blast (swept, or gone on the other side).</summary>
    public void Remove()
    {
        exploded = true;
        MineManager.Inst.Unregister(this);
        ObjectPoolManager.destroyPooled(gameObject);
    }

    bool IsGroundUnitInRange(BasicUnit _unit, float _range)
    {
        if (_unit == null || _unit.Category == ArmyCategory.AIRFORCE || _unit.Health <= 0f)
        {
            return false;
        }
        Vector3 d = _unit.transform.position - transform.position;
        d.z = 0f;
        return d.sqrMagnitude <= _range * _range;
    }
}
