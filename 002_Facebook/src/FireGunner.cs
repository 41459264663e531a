/*
 * Flamethrower soldier that creates one flame particle system on its first attack and reuses it.
 * The flame is re-aimed at the current target each attack frame, stopped when the target is lost,
 * the attack ends or the unit dies, and cleared 0.8 seconds after stopping. Each shot of the
 * inherited RifleMan burst spawns a flame detector from the fire position toward the target
 * instead of a bullet.
 */
using UnityEngine;
using System.Collections;

public class FireGunner : RifleMan
{
    ParticleSystem myFlame;    // 火焰

    /// <summary>
    /// Divisor that turns aim distance into particle lifetime.
    /// </summary>
    private float fVel = 500f;

    protected override IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo, int _idx)
    {
        yield return new WaitForSeconds(_delay);

        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 tarPoint = target.transform.position;

            BulletMgr2D.instance.MakeFlameDetector(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), atkInfo);
        }
    }

    private void FlameOn(Vector3 tarPos)
    {
        // Cancels a pending ClearFlame, so a flame restarted within 0.8 seconds of stopping is not
        // wiped.
        CancelInvoke();
        Vector3 vDir = tarPos - myFirePos.position;
        float rotation = Mathf.Atan2(tarPos.y - myFirePos.position.y, tarPos.x - myFirePos.position.x);
        vDir.z = 0f;
        // Distance is measured in the x-y plane because z is zeroed first.
        float dis = vDir.magnitude;

        // Lifetime grows with distance: a target 250 units away gives 250/500 + 0.1 = 0.6 seconds.
        float tmpLifeTime = dis / fVel+0.1f;
        if (myFlame == null)
            myFlame = BulletMgr2D.instance.MakeFlame(DataUtil.GetVisableZ(myFirePos.position), rotation);
        myFlame.startLifetime = tmpLifeTime;

        myFlame.Play();
        UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
    }

    private void ResetFlame(Vector3 tarPos)
    {
        if (myFlame == null)
            return;

        Vector3 vDir = tarPos - myFirePos.position;
        float rotation = Mathf.Atan2(tarPos.y - myFirePos.position.y, tarPos.x - myFirePos.position.x);
        vDir.z = 0f;
        float dis = vDir.magnitude;

        float tmpLifeTime = dis / fVel + 0.1f;

        // Atan2 gives radians, and multiplying by 180/3.1415 converts them to degrees about the z
        // axis.
        myFlame.transform.rotation = Quaternion.AngleAxis((rotation * 180f / 3.1415f), Vector3.forward);
        myFlame.startLifetime = tmpLifeTime;

    }

    private void FlameOff()
    {
        if (myFlame != null)
        {
            if (myFlame.isPlaying)
            {
                myFlame.Stop();
                // Stopping lets existing particles finish, and the clear after 0.8 seconds removes
                // what remains.
                Invoke("ClearFlame", 0.8f);
            }
        }
    }

    void ClearFlame()
    {
        myFlame.Clear();
    }

     //override
    public override void StartAttack(BasicUnit _tar)
    {
        base.StartAttack(_tar);
        // Aims at the unit passed in rather than reading the target field.
        FlameOn(DataUtil.GetVisableZ(_tar.transform.position));
    }

    public override void AttackProgress()
    {
        base.AttackProgress();
        if (myFlame != null)
        {
            // Moves the flame to the muzzle every attack frame so that it follows the unit.
            myFlame.transform.position = DataUtil.GetVisableZ(myFirePos.position);
            if (target != null)
            {
                ResetFlame(target.transform.position);
            }
            else
            {
                FlameOff();
            }
        }
    }

    public override void EndAttack()
    {
        FlameOff();
        base.EndAttack();
    }

    public override void StartDie()
    {
        FlameOff();
        base.StartDie();
    }

    public override BasicUnit SearchTarget()
    {
        BasicUnit newTarget = base.SearchTarget();

        if (newTarget != null)
        {
            // Re-aims an existing flame at a newly found target. ResetFlame does nothing before
            // the first flame exists.
            ResetFlame(DataUtil.GetVisableZ(newTarget.transform.position));
        }
        return newTarget;
    }
}
