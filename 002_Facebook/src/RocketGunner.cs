/*
 * Rocket soldier: each shot fires a spark bullet at the target's adjusted position and restarts
 * the gunTrail particle effect. Start reparents the trail onto the gun sprite so that it follows
 * the gun.
 */
using UnityEngine;
using System.Collections;

public class RocketGunner : RifleMan 
{
    public ParticleSystem gunTrail;

    protected override string GetGunTransName()
    {
        return "gun";
    }

    protected override IEnumerator _FireEffect(float _delay, AttackerInfo2D atkInfo, int _idx)
    {
        yield return new WaitForSeconds(_delay);

        if (curState != UnitState.Die && animController.IsFiring() && target != null)
        {
            Vector3 tarPoint = target.transform.position;
            tarPoint = DataUtil.GetSuitablePos(tarPoint);

            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, _idx);
            // The trail is restarted only when its position is visible within a margin of 50.
            // Calling Stop then Play rewinds it for each shot.
            if (ScreenInformation.BattlefieldScreen.IsPointVisable(gunTrail.transform.position, 50f ))
            {
                gunTrail.Stop();
                gunTrail.Play();
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        gunTrail.transform.parent = _anim.GetSpriteTransform(GetGunTransName());
    }
}
