/*
 * Rocket truck that launches one missile per shot at a single randomly picked target, each one
 * scattered around it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 苏系车辆 I级 ZIS-6BM火箭车
/// </summary>
public class ZIS6BM : GunRotatableTank {
	public Transform missileBreakPos;

	protected override string GetGunTransName() {
		return "che-shen";
	}

	/// <summary>
	/// Stops any running salvo, then chooses the gun's animation state the same way as the other
	/// rotatable-gun units.
	/// </summary>
	public override void StartAttack(BasicUnit _tar) {
		StopAllCoroutines();
		PreEnterAttack(_tar);
		if (animState == AnimState.ready) {
			_anim["ready"].speed = 1;
			return;
		} else if (animState == AnimState.readyReverse) {
			_anim["ready"].speed = 1;
			AnimationCrossFade("ready");
			return;
		} else if (animState != AnimState.fire) {
			_anim["ready"].speed = 1;
			AnimationPlay("ready");
		}
		_anim["fire"].wrapMode = WrapMode.ClampForever;
	}

	/// <summary>
	/// Each missile starts at myFirePos and passes missileBreakPos on its way to a point within 75
	/// units of the target. If myFirePos is null, the shot's animation and sound still play without
	/// a missile.
	/// </summary>
	protected override IEnumerator _Fire(int _fireCoroutineID) {
		BasicUnit target = GetRandomTarget();
		attackerInfo.isCRI = IsCRI();
		for (int i = 0; i < initAttr.bulletNum; ++i) {
			if (fireCoroutineID != _fireCoroutineID || target == null || curState != UnitState.Attack) {
				break;
			}
			Vector3 tarPoint = target.transform.position;
            Vector2 randomRange = Random.insideUnitCircle * 75f;
			tarPoint.x += randomRange.x;
			tarPoint.y += randomRange.y;
			tarPoint = DataUtil.GetSuitablePos(tarPoint);
			if (myFirePos != null) {
				Vector3 missileInitPos = DataUtil.GetVisableZ(myFirePos.position);
				Vector3 missileStartPos = DataUtil.GetVisableZ(missileBreakPos.position);
				BulletMgr2D.instance.LaunchMissile(missileInitPos, missileStartPos, DataUtil.GetVisableZ(tarPoint), attackerInfo);
			}
			// Stopping first lets the fire animation restart from time 0 on every shot.
			_anim.Stop();
			_anim["fire"].time = 0f;
			AnimationPlay("fire");
			UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
			yield return new WaitForSeconds(initAttr.bulletInterval);
		}
	}
}
