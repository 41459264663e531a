/*
 * Flies a strike sprite in a straight line to a target point, then damages every enemy unit and
 * sets off every mine inside a box around that point, and spawns a scaled explosion. SetUp must
 * run first: it fixes the target, direction, facing, hit range and a flight-time countdown. Update
 * spends that countdown each frame until it reaches zero. The impact runs once, guarded by hitted,
 * and a timer started in SetUp returns the object to the pool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class SuperBullet : MonoBehaviour
{
    public float speed;
    public ParticleSystem par;
    public PackedSprite spr;
    public float w;
    public float h;
    private Vector3 tarPos;
    private Vector3 dir;
    private float accValue;
    private float hitTime;
    private AttackerInfo2D atkInfo;
    private ExplosionType expType;
    private bool hitted;
    private bool isPlayer;
    /// <summary>
    /// SetUp assigns this only for the two bomb explosion types. For other types it keeps the
    /// inspector value or whatever an earlier use of this pooled object left.
    /// </summary>
    public BulletFoward bulletFoward;
    private string unitCode;
    private float hitRange;
    private List<BasicUnit> heartList;
    private List<GameObject> mineList;

    public SuperBullet() { this.heartList = new List<BasicUnit>(); this.mineList = new List<GameObject>(); }

    private void OnDestroy()
    {
        this.atkInfo = null;
    }

    public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo)
    {
        this.SetUp(pos, _atkInfo, ExplosionType.BZSUPERGUN);
    }

    /// <summary>
    /// Resets the per-shot state so a pooled bullet can be reused. atkInfo and its attacker must be
    /// set, because the side, hit range and unit code are read from them here.
    /// </summary>
    public void SetUp(Vector3 pos, AttackerInfo2D _atkInfo, ExplosionType _expType)
    {
        this.tarPos = pos;
        this.atkInfo = _atkInfo;
        this.isPlayer = this.atkInfo.IsA();
        this.expType = _expType;
        this.hitted = false;
        // Puts the bullet at the target's depth so direction and facing are measured in one z
        // plane.
        Vector3 position = base.transform.position;
        position.z = this.tarPos.z;
        base.transform.position = position;
        float num = Mathf.Atan2(this.tarPos.y - position.y, this.tarPos.x - position.x);
        this.dir = (Vector3)(this.tarPos - position);
        this.dir.Normalize();
        this.hitRange = this.atkInfo.GetHitRange();
        this.unitCode = this.atkInfo.attacker.UnitCode;
        // Bombs from GF6 units point at the target, while other bombs start level and curve down
        // in Update. The GF or RF sprite animation is picked from the unit code.
        if ((this.expType == ExplosionType.BZSUPERBOMB) || (this.expType == ExplosionType.BZLITTLEBOMB))
        {
            if ((this.atkInfo.attacker != null) && this.unitCode.Contains("GF6"))
            {
                this.bulletFoward = BulletFoward.Target;
            }
            else
            {
                this.bulletFoward = BulletFoward.Hor;
            }
            if (this.atkInfo.attacker != null)
            {
                if (this.unitCode.Contains("GF"))
                {
                    this.spr.PlayAnim("GF");
                }
                else if (this.unitCode.Contains("RF"))
                {
                    this.spr.PlayAnim("RF");
                }
            }
        }

        // Target mode turns the Atan2 radians into degrees. Ver points down. Every other mode
        // faces left (180) when the target lies to the left, and right (0) otherwise.
        if ( this.bulletFoward == BulletFoward.Target)
        {
            base.transform.rotation = Quaternion.AngleAxis((float)(((num * 180f) / 3.141500f) + 0), Vector3.forward);
        } else if ( this.bulletFoward == BulletFoward.Ver)
        {
            base.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
        }
        else if ( this.tarPos.x < position.x)
        {
            base.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
        }
        else
        {
            base.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        // Flight time ignores z and stops 40 units short: a target 440 units away at speed 200
        // gives (440 - 40) / 200 = 2 s. Anything within 40 units hits on the first frame.
        float num2 = Vector3.Distance(new Vector3(position.x, position.y, 0f), new Vector3(this.tarPos.x, this.tarPos.y, 0f));
        num2 = Mathf.Max((float)(num2 - 40f), (float)0f);
        this.hitTime = num2 / this.speed;
        if (this.par)
        {
            this.par.Clear();
            this.par.Play();
        }
        this.spr.Hide(false);
        // Returns the object to the pool 2.5 s after SetUp, whether or not the impact has
        // happened.
        base.Invoke("SelfDestroy", 2.5f);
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
    /// Gathers all targets first, then applies the hits. Enemies inside the hit box each get
    /// BeAttack with the shared atkInfo. Then every object tagged Mine in the same box is set off,
    /// with no side check.
    /// </summary>
    private void ProcHitted()
    {
        // When IsA() is true the targets come from UnitListB, otherwise from UnitListA. Null or
        // destroyed entries are skipped.
        List<BasicUnit> list = !this.isPlayer ? UnitManager2D.Instance.UnitListA : UnitManager2D.Instance.UnitListB;
        this.heartList.Clear();
        this.mineList.Clear();
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            BasicUnit item = list[i];
            if (!(item == null))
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
                unit2.BeAttack(this.atkInfo);
            }
        }
        GameObject[] objArray = GameObject.FindGameObjectsWithTag("Mine");
        foreach (GameObject obj2 in objArray)
        {
            Vector3 vector3 = obj2.transform.position;
            if (this.IsInRectRange(this.tarPos, vector3, this.hitRange))
            {
                this.mineList.Add(obj2);
            }
        }
        foreach (GameObject obj3 in this.mineList)
        {
            obj3.GetComponent<Mine>().ExplodeByBomb();
        }
    }

    private void Update()
    {
        if (!this.hitted)
        {
            // Hor bombs turn toward 270 degrees at 90 degrees per second, so one that starts level
            // in either direction points straight down after one second.
            if (this.bulletFoward == BulletFoward.Hor)
            {
                base.transform.rotation = Quaternion.RotateTowards(base.transform.rotation, Quaternion.Euler(new Vector3(0f, 0f, 270f)), 90f * Time.deltaTime);
            }
            // The impact fires on the first frame the countdown is at or below zero, and hitted
            // stops it from repeating.
            if (this.hitTime <= 0f)
            {
                this.hitted = true;
                this.spr.Hide(true);
                if (this.par != null)
                {
                    this.par.Stop();
                }
                this.ProcHitted();
                this.SelfHide();
                if ((this.expType == ExplosionType.BZSUPERBOMB) || (this.expType == ExplosionType.BZLITTLEBOMB))
                {
                    if (this.atkInfo != null)
                    {
                        UnitsAudioHelper.PlayClip(this.atkInfo.AttackerCode, base.transform.position, SoundType.bomb);
                    }
                    InGameCameraControl.Inst.ShakeCamera(10f, 0.2f);
                }
                // The explosion is centred on tarPos rather than where the sprite stopped. Its
                // width, height and scale all use the weapon scale looked up for the unit code.
                float weaponScale = ExplosionManager.instance.GetWeaponScale(this.unitCode);
                float scaleV = weaponScale;
                ExplosionManager.instance.MakeExpEffect(this.expType, this.tarPos, Quaternion.identity, this.w * scaleV, this.h * scaleV, true, scaleV, scaleV);
            }
            else
            {
                base.transform.Translate((Vector3)(this.dir * this.speed * Time.deltaTime), Space.World);
                this.hitTime -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// This is a box test, not a circle: |dx| may be up to hitRange and |dy| up to half of it. With
    /// hitRange 100, an offset of (80, 60) fails because 60 &gt; 50.
    /// </summary>
    private bool IsInRectRange(Vector3 targetPos, Vector3 unitPos, float hitRange)
    {
        double x = targetPos.x - unitPos.x;
        double num3 = targetPos.y - unitPos.y;
        Vector2 vector = new Vector2((float)x, (float)num3);
        return ((Mathf.Abs(vector.x) <= hitRange) && (Mathf.Abs(vector.y) <= (hitRange * 0.5f)));
    }

    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            Gizmos.DrawWireCube(this.tarPos, new Vector3((float)(2f * this.hitRange), (float)this.hitRange, (float)1f));
        }
    }
}
