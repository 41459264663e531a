/*
 * A gun-rotating unit that fires bursts of spark bullets scattered around its target. StartAttack
 * chooses the ready clip's next step from the current animState and sets the fire clip to clamp.
 * _Fire then spawns one bullet per shot at a random point within 75 units of the target,
 * restarting the fire clip each time.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 速射
/// </summary>
public class M12 : GunRotatableTank {

    protected override string GetGunTransName() 
	{
		return "body03";
	}
	
	public override void StartAttack(BasicUnit _tar)
	{
		StopAllCoroutines();
        PreEnterAttack(_tar);
        // If the gun is already raising, the clip is only kept running forward; if it is lowering,
        // it is turned forward and cross-faded. Any state other than fire starts ready from
        // scratch. Both early returns skip setting the fire wrap mode.
        if (animState == AnimState.ready)
        {
            _anim["ready"].speed = 1;
            return;
        }
        else if (animState == AnimState.readyReverse)
        {
            _anim["ready"].speed = 1;
            AnimationCrossFade("ready");
            return;
        }
        else if (animState != AnimState.fire)
        {
            _anim["ready"].speed = 1;
            AnimationPlay("ready");
        }
        _anim["fire"].wrapMode = WrapMode.ClampForever;
    }

    /// <summary>
    /// 射出多枚子弹
    /// 每枚子弹是随机目标点
    /// 粒子
    /// </summary>
    protected override IEnumerator _Fire(int _fireCoroutineID)
	{
		attackerInfo.isCRI = IsCRI();
		bool isPlayedAudio = false;
		for (int i = 0; i < initAttr.bulletNum; ++i)
		{
			// A newer coroutine id, a lost target or a state change ends the burst early.
			if (fireCoroutineID != _fireCoroutineID || (target == null) || curState != UnitState.Attack)
			{
				break;
			}
			
            Vector3 tarPoint = target.transform.position;
			Vector2 randomRange = UnityEngine.Random.insideUnitCircle * 75;	//散布圆
			tarPoint.x += randomRange.x;
			tarPoint.y += randomRange.y;
			tarPoint = DataUtil.GetSuitablePos(tarPoint);
            if (myFirePos != null)
            {
				BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, i);
            }

            _anim.Stop();
            _anim["fire"].time = 0;
            AnimationPlay("fire");
            if (!isPlayedAudio)
			{
				isPlayedAudio = true;
				UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
			}

			yield return new WaitForSeconds(initAttr.bulletInterval);
		}
	}
}
