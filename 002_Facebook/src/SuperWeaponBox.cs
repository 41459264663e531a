/*
 * Flies a supply box to a target point, then keeps raising the attack of friendly non-air units
 * inside a box around it. SetUp takes the boost value from the attacker's damage and the active
 * time from its attack frequency. On impact, Update starts UnitsPowerUp, the Sound coroutine and
 * the attack-rise effect. UnitsPowerUp ends the object's life by returning it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class SuperWeaponBox : MonoBehaviour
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
    private float addAttackValue;
    private float addAttackTime;
    private float heightScale = 0.6f;
    /// <summary>
    /// Seconds between boost renewals. It also sets the length passed with each renewal.
    /// </summary>
    private float sendMessageInterval = 0.4f;
    private List<BasicUnit> heartList;

    public SuperWeaponBox() { this.heartList = new List<BasicUnit>(); }

    private void OnDestroy()
    {
        this.atkInfo = null;
    }

    public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo)
    {
        this.SetUp(pos, _atkInfo, ExplosionType.BZSUPERGUN);
    }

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
        this.addAttackValue = this.atkInfo.attacker.InitAttr.damage;
        this.addAttackTime = this.atkInfo.attacker.InitAttr.atkFreq;
        float num = Vector3.Distance(new Vector3(position.x, position.y, 0f), new Vector3(this.tarPos.x, this.tarPos.y, 0f));
        num = Mathf.Max((float)(num - 40f), (float)0f);
        // Flight time is the planar distance minus 40, floored at zero, divided by speed.
        this.hitTime = num / this.speed;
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
    /// Applies the first boost at impact, then every 0.4 s while passTime &lt; addAttackTime. With
    /// atkFreq 2, renewals come at 0, 0.4, 0.8, 1.2 and 1.6 s.
    /// </summary>
    private IEnumerator UnitsPowerUp()
    {
        float passTime = 0f;
        float interval = this.sendMessageInterval;
        while (passTime < this.addAttackTime)
        {
            this.ProcHitted();
            yield return new WaitForSeconds(interval);
            passTime += interval;
        }
        base.StopCoroutine("Sound");
        this.SelfDestroy();
    }

    /// <summary>
    /// Plays the clip once, then waits a second and ends.
    /// </summary>
    private IEnumerator Sound()
    {
        UnitsAudioHelper.PlayClip("SuperWeapon", base.transform.position);
        yield return new WaitForSeconds(1f);

    }

    /// <summary>
    /// Targets the caster's own side (UnitListA when IsA() is true), skipping air units and
    /// anything outside the box.
    /// </summary>
    private void ProcHitted()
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
                // Unlike the heal, every call passes the full addAttackValue rather than a share
                // of it. The length passed is interval + 0.1 = 0.5 s, which is 0.1 s longer than
                // the gap to the next renewal.
                unit2.InPowerUpBySuper(this.addAttackValue, this.sendMessageInterval + 0.1f);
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
                base.StartCoroutine(this.UnitsPowerUp());
                // Started by name so that StopCoroutine("Sound") in UnitsPowerUp can reach it.
                base.StartCoroutine("Sound");
                this.SelfHide();
                Vector3 vector = this.tarPos;
                vector.z = 40f;
                // The effect lasts addAttackTime + 0.4 s, at z 40 with size hitRange / 5.
                ExplosionManager.instance.AttackRiseExplosion(vector, this.hitRange / 5f, this.addAttackTime + this.sendMessageInterval);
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
        // The box spans ±hitRange across and ±0.6 × hitRange up and down, so hitRange 100 covers
        // 200 by 120.
        return ((Mathf.Abs(vector.x) <= hitRange) && (Mathf.Abs(vector.y) <= (this.heightScale * hitRange)));
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.DrawWireCube(this.tarPos, new Vector3((float)(2f * this.hitRange), (float)((2f * this.heightScale) * this.hitRange), (float)1f));
        }
    }
}
