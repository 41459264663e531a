/*
 * Base of the shells (BigBullet2D). A shell flies to targetPoint with the shooter's attack info;
 * when it explodes it hits its one target, or else every enemy unit within the shooter's hit range
 * of the point, and sets off an explosion sized for the shooter.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    protected Vector3 targetPoint;
    protected AttackerInfo2D atkInfo;
    protected BasicUnit target;
    protected bool isPlayer;
    protected bool isOneTarget;
    protected bool exploded;

    protected virtual void Explode()
    {
        if (exploded)
        {
            return;
        }
        exploded = true;

        if (atkInfo != null)
        {
            if (isOneTarget)
            {
                if (target != null && target.Health > 0f)
                {
                    target.BeAttack(atkInfo);
                }
            }
            else
            {
                float sqrRange = atkInfo.GetSqrHitRange();
                List<BasicUnit> enemies = isPlayer ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
                List<BasicUnit> hit = new List<BasicUnit>();
                foreach (BasicUnit unit in enemies)
                {
                    if (unit == null || unit.Category == ArmyCategory.AIRFORCE)
                    {
                        continue;
                    }
                    Vector3 d = unit.transform.position - targetPoint;
                    d.z = 0f;
                    if (d.sqrMagnitude <= sqrRange)
                    {
                        hit.Add(unit);
                    }
                }
                // Hits are applied after the scan, since a death changes the list.
                foreach (BasicUnit unit in hit)
                {
                    unit.BeAttack(atkInfo);
                }
            }
        }

        if (ScreenInformation.BattlefieldScreen.IsPointVisable(targetPoint, 50f))
        {
            float scale = atkInfo != null ? ExplosionManager.instance.GetExplosionScale(atkInfo.AttackerCode) : 1f;
            ExplosionManager.instance.MakeExpEffect(ExplosionType.BZA, targetPoint, Quaternion.identity, scale);
        }
    }
}
