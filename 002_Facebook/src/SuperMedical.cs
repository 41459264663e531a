/*
 * Flies a healing drop to a target point the same way the strike bullet does, then heals friendly
 * non-air units inside a box around that point in equal ticks. SetUp reads the heal total from the
 * attacker's damage and the duration from its attack frequency. Once the flight countdown runs
 * out, Update starts the Healing and HealingSound coroutines and the healing effect a single time.
 * Healing ends the object's life: it stops the sound loop and returns the object to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class SuperMedical : MonoBehaviour
{
    public float speed;
    public PackedSprite spr;
    private Vector3 tarPos;
    private Vector3 dir;
    private float accValue;
    private float hitTime;
    private AttackerInfo2D atkInfo;
    private bool hitted;
    private bool isPlayer;
    private float hitRange;
    private float medicValue;
    private float addHpTime;
    /// <summary>
    /// Half-height of the heal box, as a fraction of hitRange.
    /// </summary>
    private float heightScale = 0.6f;
    private List<BasicUnit> heartList;

    public SuperMedical() { this.heartList = new List<BasicUnit>(); }

    private void OnDestroy()
    {
        this.atkInfo = null;
    }

    public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo)
    {
        this.SetUp(pos, _atkInfo, ExplosionType.BZSUPERGUN);
    }

    /// <summary>
    /// atkInfo and its attacker must be set. The heal total comes from InitAttr.damage, the
    /// duration from InitAttr.atkFreq and the side from IsA().
    /// </summary>
    public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo, ExplosionType _expType)
    {
        this.tarPos = pos;
        this.atkInfo = _atkInfo;
        this.isPlayer = this.atkInfo.IsA();
        this.hitted = false;
        Vector3 position = base.transform.position;
        position.z = this.tarPos.z;
        base.transform.position = position;
        this.dir = (Vector3)(this.tarPos - position);
        this.dir.Normalize();
        this.hitRange = this.atkInfo.GetHitRange();
        this.medicValue = this.atkInfo.attacker.InitAttr.damage;
        // Flight time is the planar distance minus 40, floored at zero, divided by speed.
        float num = Vector3.Distance(new Vector3(position.x, position.y, 0f), new Vector3(this.tarPos.x, this.tarPos.y, 0f));
        num = Mathf.Max((float)(num - 40f), (float)0f);
        this.hitTime = num / this.speed;
        this.addHpTime = this.atkInfo.attacker.InitAttr.atkFreq;
        this.spr.Hide(false);
    }

    private void SelfHide()
    {
        this.spr.Hide(true);
    }

    private void SelfDestroy()
    {
        ObjectPoolManager.destroyPooled(base.gameObject);
    }

    /// <summary>
    /// Heals the caster's own side, scanning UnitListA when IsA() is true. Air units are skipped,
    /// and ground movable units also get BeginHealing on top of InSuperHeal.
    /// </summary>
    private void HealUnits(float medicValue)
    {
        List<BasicUnit> list = this.isPlayer ? UnitManager2D.Instance.UnitListA : UnitManager2D.Instance.UnitListB;
        this.heartList.Clear();
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            BasicUnit item = list[i];
            if (item == null)
            {
            }
            else if (item.Category != ArmyCategory.AIRFORCE)
            {
                Vector3 position = item.transform.position;
                if (this.IsInRectRange(this.tarPos, position, this.hitRange))
                {
                    this.heartList.Add(item);
                }
            }
        }
        foreach (BasicUnit unit2 in this.heartList)
        {
            if (unit2 != null)
            {
                unit2.InSuperHeal(medicValue);
                if (unit2 is GroundMovableUnit)
                {
                    GroundMovableUnit unit3 = (GroundMovableUnit)unit2;
                    unit3.BeginHealing();
                }
            }
        }
    }

    private void Update()
    {
        if (!this.hitted)
        {
            if (this.hitTime <= 0f)
            {
                this.hitted = true;
                this.spr.Hide(true);
                base.StartCoroutine(this.Healing());
                // Started by name so that StopCoroutine("HealingSound") in Healing can stop it,
                // because the string overload only stops coroutines started by name.
                base.StartCoroutine("HealingSound");
                this.SelfHide();
                Vector3 vector = this.tarPos;
                vector.z = 40f;
                // The effect sits at z 40, has size hitRange / 5 and lasts addHpTime.
                ExplosionManager.instance.HealingExplosion(vector, this.hitRange / 5f, this.addHpTime);
                UnitsAudioHelper.PlayClip(this.atkInfo.AttackerCode, base.transform.position, SoundType.bomb);
            }
            else
            {
                base.transform.Translate((Vector3)(this.dir * this.speed * Time.deltaTime), Space.World);
                this.hitTime -= Time.deltaTime;
            }
        }
    }

    private bool IsInRectRange(Vector3 targetPos, Vector3 unitPos, float hitRange)
    {
        double x = targetPos.x - unitPos.x;
        double num3 = targetPos.y - unitPos.y;
        Vector2 vector = new Vector2((float)x, (float)num3);
        // |dx| may be up to hitRange and |dy| up to 0.6 × hitRange, so with hitRange 100 a unit 70
        // units above the target is outside.
        return ((Mathf.Abs(vector.x) <= hitRange) && (Mathf.Abs(vector.y) <= (this.heightScale * hitRange)));
    }

     /// <summary>
     /// Splits the total into ticks 0.4 s apart. Damage 100 with atkFreq 2 gives 100 / (2 / 0.4) =
     /// 20 per tick over five ticks, the first at impact. Every tick rescans the box, so units
     /// entering or leaving are picked up or dropped.
     /// </summary>
     IEnumerator Healing()
     {
         float passTime = 0f;
         float interval = 0.4f;
         float medicValue = this.medicValue / (this.addHpTime / interval);
         for ( ; passTime < addHpTime; passTime += interval)
         {
             HealUnits( medicValue);
             var ps = UnityEngine.Random.insideUnitCircle * 100f;
             // The sparkle lands at a random spot within 100 units of where the drop stopped, not
             // at tarPos.
             ExplosionManager.instance.HealEffect(base.transform.position + new Vector3(ps.x, ps.y, -3f));
             yield return new WaitForSeconds(interval);
         }

         StopCoroutine("HealingSound");
         SelfDestroy();
     }

    private IEnumerator HealingSound()
    {
        // Repeats every second until Healing stops it by name.
        while (true)
        {
            UnitsAudioHelper.PlayClip("SuperHealing", base.transform.position);
            yield return new WaitForSeconds(1f);
        }
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.DrawWireCube(this.tarPos, new Vector3((float)(2f * this.hitRange), (float)((2f * this.heightScale) * this.hitRange), (float)1f));
        }
    }
}
