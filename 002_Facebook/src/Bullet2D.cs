/*
 * Fires a bullet sprite at a point 40 units above the given position, with random vertical scatter
 * that is wider when the target dodges. For a shot that does not dodge, Update moves the bullet
 * until it is within 70 units of the target point. It then hides the bullet, calls BeAttack on the
 * target, and adds blood for soldiers or sparks for armor when the point is visible. A dodged shot
 * never damages anything; it keeps flying until the pool takes it back after 2 s. Only bullet
 * index 0 can show a particle trail, with a chance that depends on the attacker code.
 */
using System;
using System.Collections;
using UnityEngine;

public class Bullet2D : MonoBehaviour
{
	public float speed;

	public ParticleSystem par;

	public PackedSprite spr;

	private Vector3 tarPos;

	private Vector3 dir;

	private BasicUnit tarUnit;

	private AttackerInfo2D atkInfo;

	private bool hitted;

	private bool isPlayer;

	private int bulletIdx;

	private bool isTargetAvoid;

	private bool needBlood = true;

	/// <summary>
	/// Maps an attacker code to the percent chance that it shows a particle trail.
	/// </summary>
	private static Hashtable table;

	static Bullet2D()
	{
		Bullet2D.table = new Hashtable();
		Bullet2D.table.Add("AE1", 50);
		Bullet2D.table.Add("AE2", 50);
		Bullet2D.table.Add("AE4", 50);
		Bullet2D.table.Add("GE1", 50);
		Bullet2D.table.Add("GE2", 50);
		Bullet2D.table.Add("GE4", 50);
	}

	/// <summary>
	/// Codes missing from the table get 100, which means a trail every time.
	/// </summary>
	private static int GetParticleSystemProb(string _unitCode)
	{
		int result = 100;
		if (Bullet2D.table.ContainsKey(_unitCode))
		{
			result = (int)Bullet2D.table[_unitCode];
		}
		return result;
	}

	private void OnDestroy()
	{
		this.tarUnit = null;
		this.atkInfo = null;
	}

	public void SetUp(Vector3 pos, BasicUnit _tarUnit, AttackerInfo2D _atkInfo, int _idx)
	{
		this.bulletIdx = _idx;
		this.tarPos = pos;
		this.tarPos.y += 40f;
		// A null target always counts as a dodge, so that bullet cannot hit.
		if (_tarUnit == null)
		{
			this.isTargetAvoid = true;
		}
		else
		{
			// A unit with AvoidRate 0.25 dodges when the roll is below 0.25, which is about one
			// shot in four.
			this.isTargetAvoid = (UnityEngine.Random.Range(0f, 1f) < _tarUnit.AvoidRate);
		}
		if (this.isTargetAvoid)
		{
			// The integer Range excludes its maximum, so the scatter is −40..39 here and −10..9
			// below.
			this.tarPos.y += (float)UnityEngine.Random.Range(-40, 40);
		}
		else
		{
			this.tarPos.y += (float)UnityEngine.Random.Range(-10, 10);
		}
		this.tarUnit = _tarUnit;
		this.atkInfo = _atkInfo;
		this.isPlayer = this.atkInfo.IsA();
		Vector3 position = base.transform.position;
		float f = Mathf.Atan2(this.tarPos.y - position.y, this.tarPos.x - position.x);
		this.dir = this.tarPos - position;
		this.dir.Normalize();
		// Converts the Atan2 result from radians to degrees, using 3.1415 for pi.
		base.transform.rotation = Quaternion.AngleAxis(f * 180f / 3.1415f, Vector3.forward);
		bool flag = ScreenInformation.BattlefieldScreen.IsPointVisable(position);
		bool flag2 = ScreenInformation.BattlefieldScreen.IsPointVisable(this.tarPos);
		bool flag3 = false;
		// A trail is considered only for the first bullet of a volley, and only when its start or
		// end point is on screen.
		if ((flag || flag2) && this.bulletIdx == 0)
		{
			int particleSystemProb = Bullet2D.GetParticleSystemProb(_atkInfo.AttackerCode);
			// Range(0,100) yields 0..99, so a table value of 50 gives a trail half the time and
			// 100 gives one every time.
			if (UnityEngine.Random.Range(0, 100) < particleSystemProb)
			{
				flag3 = true;
			}
		}
		this.par.Clear();
		if (flag3)
		{
			this.par.Play();
		}
		else
		{
			this.par.Stop();
		}
		this.spr.Hide(false);
		this.hitted = false;
		// The sprite disappears after 0.3 s even if the bullet is still in flight. The object goes
		// back to the pool after 2 s.
		base.Invoke("SelfHide", 0.3f);
		base.Invoke("SelfDestroy", 2f);
		if (this.tarUnit != null && this.tarUnit.Category == ArmyCategory.SOLDIERS)
		{
			this.needBlood = true;
		}
		else
		{
			this.needBlood = false;
		}
	}

	private void SelfHide()
	{
		this.spr.Hide(true);
	}

	private void SelfDestroy()
	{
		ObjectPoolManager.destroyPooled(base.gameObject, null);
	}

	/// <summary>
	/// Places a blood effect near the target point. It turns the effect 180° for the player and
	/// again for the right site, then shifts it 10–30 units left and up to 10 units up or down.
	/// </summary>
	private void MakeBlood()
	{
		this.tarPos = DataUtil.GetSuitablePos(this.tarPos);
		this.tarPos.y += 5f;
		this.tarPos.z -= 5f;
		PackedSprite packedSprite = ExplosionManager.instance.MakeExpEffect(ExplosionType.BLOOD, this.tarPos, Quaternion.identity, 1f);
		if (packedSprite != null)
		{
			if (this.isPlayer)
			{
				packedSprite.transform.Rotate(0f, 180f, 0f);
			}
			if (BattleManager.Inst.GetBattleSite(true) == BattleSite.Right)
			{
				packedSprite.transform.Rotate(0f, 180f, 0f);
			}
			packedSprite.transform.Translate(new Vector3((float)UnityEngine.Random.Range(-30, -10), (float)UnityEngine.Random.Range(-10, 10), 0f), Space.World);
		}
	}

	private void Update()
	{
		if (this.hitted)
		{
			return;
		}
		if (!this.isTargetAvoid)
		{
			Vector3 vector = this.tarPos - base.transform.position;
			// 4900 is 70 squared, so the hit radius is 70 units.
			if (vector.sqrMagnitude < 4900f)
			{
				this.hitted = true;
				this.par.Stop();
				this.spr.Hide(true);
				if (this.tarUnit != null)
				{
					// This check runs before BeAttack, so Health is read from before this hit.
					if (ScreenInformation.BattlefieldScreen.IsPointVisable(this.tarPos, 50f) && this.needBlood && this.tarUnit.Health > 0f)
					{
						this.MakeBlood();
					}
					this.tarUnit.BeAttack(this.atkInfo);
					if (ScreenInformation.BattlefieldScreen.IsPointVisable(this.tarPos, 50f) && this.tarUnit.Category == ArmyCategory.ARMOR)
					{
						Vector3 tarPos = this.tarPos + new Vector3(UnityEngine.Random.value * 100f - 50f, 30f, 0f);
						tarPos.z = this.tarPos.z - 5f;
						ExplosionManager.instance.GunSpark(tarPos);
					}
				}
				return;
			}
		}
		// Dodged bullets have no hit test and keep going along dir, past the target.
		base.transform.Translate(this.dir * this.speed * Time.deltaTime, Space.World);
	}
}
