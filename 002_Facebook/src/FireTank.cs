/*
 * A flame tank: during an attack, each shot of the _Fire coroutine spawns a flame detector from
 * the fire point to the target, while one reused particle system draws the flame. StartAttack
 * turns the flame on, and AttackProgress and SearchTarget keep it aimed and sized to the target.
 * EndAttack, StartDie or a lost target stop it, and its particles are cleared 0.8 seconds later.
 */
using UnityEngine;
using System.Collections;

public class FireTank : SimpleTank 
{
	private ParticleSystem myFlame;
	private float fVel = 500f;		// 火焰飞行速度
	
	protected override string GetGunTransName() 
	{
		return "Stuart_paoguan";
	}

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        attackerInfo.isCRI = IsCRI();
        bool isPlayedAudio = false;
        for (int i = 0; i < initAttr.bulletNum; ++i)
        {
            // A newer coroutine id, a lost target or leaving the attack state ends the burst
            // early.
            if (fireCoroutineID != _fireCoroutineID || (target == null) || curState != UnitState.Attack)
            {
                break;
            }

            if (myFirePos != null)
            {
                Vector3 tarPoint = target.transform.position;
				BulletMgr2D.instance.MakeFlameDetector(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo);
            }

            _anim["fire"].time = 0;
            _anim.Play("fire");
            // The fire sound plays once per burst, not once per shot.
            if (!isPlayedAudio)
            {
                isPlayedAudio = true;
                UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
            }

            yield return new WaitForSeconds(initAttr.bulletInterval);
        }

    }

	private void FlameOn(Vector3 tarPos)
	{
		// Cancels any pending ClearFlame, so a flame restarted within 0.8 seconds of FlameOff is
		// not wiped.
		CancelInvoke();
		
		/*        计算以kph/h飞行的 飞行点到目标点距离， 进而计算距离所花费的时间           */
		Vector3 dVec = tarPos - myFirePos.position;
		float fDegree = Mathf.Atan2(tarPos.y - myFirePos.position.y, tarPos.x - myFirePos.position.x);
		dVec.z = 0;
		// Lifetime is the planar travel time plus 0.1 seconds; at 500 units per second, a target
		// 250 units away gives 0.6 seconds.
		float fFlyTime = dVec.magnitude/fVel + 0.1f;
		
		if(myFlame == null)
		{
			myFlame = BulletMgr2D.instance.MakeFlame(DataUtil.GetVisableZ(myFirePos.position), fDegree);
		}
		myFlame.startLifetime = fFlyTime;
		myFlame.Play();

	}
	
	private void ResetFlame(Vector3 tarPos)
	{
		if(myFlame == null){
			return;
		}
		Vector3 dVec = tarPos - myFirePos.position;
		float fDegree = Mathf.Atan2(tarPos.y - myFirePos.position.y, tarPos.x - myFirePos.position.x);
		dVec.z = 0;
		float fFlyTime = dVec.magnitude/fVel + 0.1f;
		// Atan2 returns radians, which are converted to degrees to rotate the flame about the z
		// axis.
		myFlame.transform.rotation = Quaternion.AngleAxis(fDegree*180 / 3.1415f, Vector3.forward);
		myFlame.startLifetime = fFlyTime;
    }

	private void FlameOff()
	{
		if (myFlame != null && myFlame.isPlaying)
		{
			myFlame.Stop();
			Invoke("ClearFlame", 0.8f);
		}
	}
	
	private void ClearFlame()
	{
		myFlame.Clear();
    }
	
	public override void StartAttack(BasicUnit _tar)
	{
		base.StartAttack(_tar);
		FlameOn(DataUtil.GetVisableZ(_tar.transform.position));
	}
	
	public override void AttackProgress()
	{
		base.AttackProgress();
		if (myFlame != null)
		{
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
        BasicUnit tarUnit = base.SearchTarget();
        if (tarUnit != null)
        {
			ResetFlame(DataUtil.GetVisableZ(tarUnit.transform.position));
		}
        return tarUnit;
    }
}
