/*
 * Moves a pooled projectile from where it sits to a target point, either in a straight line or
 * along a parabola, and then calls the Cannon base Explode. SetUp must run after the object is
 * placed, because it reads transform.position. SetUp works out hitTime, which Update counts down
 * each frame; the projectile explodes when hitTime reaches zero. Separately, an Invoke returns the
 * object to the pool three seconds after SetUp.
 */
using System;
using UnityEngine;

public class BigBullet2D : Cannon
{
	public float speedOri;

	public float speedYOri;

	private float speed;

	private float speedY;

	public ParticleSystem par;

	private Vector3 dir;

	private float accValue;

	private bool isCurve;

	private float hitTime;

	private void OnDestroy()
	{
		this.atkInfo = null;
	}

	public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo, bool _isCurve, BasicUnit _target = null)
	{
		this.targetPoint = pos;
		this.atkInfo = _atkInfo;
		this.isPlayer = this.atkInfo.IsA();
		this.exploded = false;
		this.target = _target;
		if (_target != null)
		{
			this.isOneTarget = true;
		}
		else
		{
			this.isOneTarget = false;
		}
		this.isCurve = _isCurve;
		this.speed = this.speedOri;
		this.speedY = this.speedYOri;
		ArmyCategory unitCategory = BasicAttrManager.instance.GetUnitCategory(this.atkInfo.AttackerCode);
		if (unitCategory == ArmyCategory.SOLDIERS)
		{
			this.speedY = 3000f;
		}
		else if (unitCategory == ArmyCategory.ARMOR && this.atkInfo.AttackerCode == "AH1")
		{
			this.speedY = 800f;
		}
		this.par.Play();
		Vector3 position = base.transform.position;
		if (!this.isCurve)
		{
			this.dir = this.targetPoint - position;
			this.dir.Normalize();
			float num = Vector3.Distance(new Vector3(position.x, position.y, 0f), new Vector3(this.targetPoint.x, this.targetPoint.y, 0f));
			// Flight length is the distance in the XY plane less 40 units, floored at 0. For
			// example, 240 units at speed 400 gives a hitTime of 0.5 s.
			num = Mathf.Max(num - 40f, 0f);
			this.hitTime = num / this.speed;
		}
		else
		{
			// The horizontal speed is negated for non-player shots and negated again on the right
			// battle site, so the two flips cancel each other.
			if (!this.isPlayer)
			{
				this.speed = -this.speed;
			}
			if (BattleManager.Inst.LocalBattleSite == BattleSite.Right)
			{
				this.speed = -this.speed;
			}
			float num2 = this.targetPoint.x - position.x;
			if (num2 != 0f)
			{
				// This is the constant downward acceleration that makes the height change equal dy
				// after t = dx/speed. It comes from dy = vy·t − a·t²/2, so a = 2·speed·(vy·dx −
				// speed·dy)/dx². When dx is 0, both accValue and hitTime keep their earlier
				// values.
				this.accValue = 2f * this.speed * (this.speedY * num2 - this.speed * (this.targetPoint.y - position.y)) / (num2 * num2);
				this.accValue = Mathf.Abs(this.accValue);
				this.hitTime = num2 / this.speed;
			}
		}
		base.Invoke("SelfDestroy", 3f);
	}

	private void SelfDestroy()
	{
		this.par.Stop();
		this.par.Clear();
		ObjectPoolManager.destroyPooled(base.gameObject, null);
	}

	private void Update()
	{
		if (this.exploded)
		{
			return;
		}
		this.hitTime -= Time.deltaTime;
		if (this.isCurve)
		{
			if (this.hitTime <= 0f)
			{
				this.Explode();
			}
			else
			{
				// Euler step: vertical speed drops by accValue each second, while horizontal speed
				// stays constant.
				this.speedY -= this.accValue * Time.deltaTime;
				base.transform.Translate(this.speed * Time.deltaTime, this.speedY * Time.deltaTime, 0f);
			}
		}
		else if (this.hitTime <= 0f)
		{
			this.Explode();
		}
		else
		{
			base.transform.Translate(this.dir * this.speed * Time.deltaTime);
		}
	}

	protected override void Explode()
	{
		this.par.Stop();
		base.Explode();
	}
}
