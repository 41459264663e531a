/*
 * Fires every projectile of the battle from pooled prefabs under Resources/Prefab/Bullet.
 * SparkBullet shoots a unit's normal round: a plain bullet that hits its target, or, for weapons
 * with a blast radius, a shell (lobbed by soldiers, straight from guns) that bursts on the point.
 * The rest are the special rounds: aircraft rockets and bombs, the V2, truck-launched missiles
 * (up to their break point, then on to the target), grenades, medical and weapon crates, the
 * flame jet of flamers with its damage along the jet, and the fire burning on a unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletMgr2D : MonoBehaviour
{
    private const string PATH = "Prefab/Bullet/";
    private const float FLAME_WIDTH = 40f;
    private const float MISSILE_RISE_SPEED = 600f;

    private static BulletMgr2D _instance;
    public static BulletMgr2D instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(BulletMgr2D)) as BulletMgr2D;
                if (_instance == null)
                {
                    _instance = new GameObject("BulletMgr2D").AddComponent<BulletMgr2D>();
                }
            }
            return _instance;
        }
    }

    private static readonly string[] prefabNames = {
        "Bullet", "Cannon", "Grenade", "SuperBullet", "SuperBomb", "LittleBomb", "V2Rocket",
        "Missile", "SuperMedical", "SuperWeaponBox", "Flame", "OnFire"
    };

    private Dictionary<string, GameObject> prefabs;

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void InitPrefabs()
    {
        prefabs = new Dictionary<string, GameObject>();
        foreach (string name in prefabNames)
        {
            GameObject go = Resources.Load(PATH + name) as GameObject;
            if (go == null)
            {
                MyDebug.Debug.LogError(PATH + name + " not exist");
            }
            prefabs[name] = go;
        }
    }

    GameObject Create(string _name, Vector3 _pos, Quaternion _rot)
    {
        if (prefabs == null)
        {
            InitPrefabs();
        }
        GameObject prefab = prefabs[_name];
        if (prefab == null)
        {
            return null;
        }
        return ObjectPoolManager.createPooled(prefab, _pos, _rot);
    }

    public void SparkBullet(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo, BasicUnit _target, int _idx)
    {
        if (_atkInfo.GetHitRange() > 0f)
        {
            GameObject go = Create("Cannon", _from, Quaternion.identity);
            if (go != null)
            {
                // Soldiers' launchers and the AH1 lob their shells, guns fire them straight.
                bool isCurve = BasicAttrManager.instance.GetUnitCategory(_atkInfo.AttackerCode) == ArmyCategory.SOLDIERS
                    || _atkInfo.AttackerCode == "AH1";
                go.GetComponent<BigBullet2D>().SetUp(_to, _atkInfo, isCurve);
            }
        }
        else
        {
            GameObject go = Create("Bullet", _from, Quaternion.identity);
            if (go != null)
            {
                go.GetComponent<Bullet2D>().SetUp(_to, _target, _atkInfo, _idx);
            }
        }
    }

    public void ThrowGrenade(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        GameObject go = Create("Grenade", _from, Quaternion.identity);
        if (go != null)
        {
            go.GetComponent<BigBullet2D>().SetUp(_to, _atkInfo, true);
        }
    }

    public void MakeSuperBullet(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        FireSuper("SuperBullet", _from, _to, _atkInfo, ExplosionType.BZSUPERGUN);
    }

    public void MakeSuperBomb(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        FireSuper("SuperBomb", _from, _to, _atkInfo, ExplosionType.BZSUPERBOMB);
    }

    public void MakeLittleBomb(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        FireSuper("LittleBomb", _from, _to, _atkInfo, ExplosionType.BZLITTLEBOMB);
    }

    public void MakeV2Rocket(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        FireSuper("V2Rocket", _from, _to, _atkInfo, ExplosionType.BZSUPERBOMB);
    }

    void FireSuper(string _name, Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo, ExplosionType _expType)
    {
        GameObject go = Create(_name, _from, Quaternion.identity);
        if (go != null)
        {
            go.GetComponent<SuperBullet>().SetUp(_to, _atkInfo, _expType);
        }
    }

    public void LaunchMissile(Vector3 _init, Vector3 _breakPos, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        GameObject go = Create("Missile", _init, Quaternion.identity);
        if (go != null)
        {
            SuperBullet missile = go.GetComponent<SuperBullet>();
            // It only rises to the break point here; the strike logic starts from there.
            missile.enabled = false;
            StartCoroutine(RiseMissile(missile, _breakPos, _to, _atkInfo));
        }
    }

    IEnumerator RiseMissile(SuperBullet _missile, Vector3 _breakPos, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        Transform t = _missile.transform;
        while (_missile != null && (t.position - _breakPos).sqrMagnitude > 1f)
        {
            t.position = Vector3.MoveTowards(t.position, _breakPos, MISSILE_RISE_SPEED * Time.deltaTime);
            yield return null;
        }
        if (_missile != null)
        {
            _missile.enabled = true;
            _missile.SetUp(_to, _atkInfo, ExplosionType.BZA);
        }
    }

    public void MakeSuperMedical(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        GameObject go = Create("SuperMedical", _from, Quaternion.identity);
        if (go != null)
        {
            go.GetComponent<SuperMedical>().SetUp(_to, _atkInfo);
        }
    }

    public void MakeSuperWeaponBox(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        GameObject go = Create("SuperWeaponBox", _from, Quaternion.identity);
        if (go != null)
        {
            go.GetComponent<SuperWeaponBox>().SetUp(_to, _atkInfo);
        }
    }

    /// <summary>The flame jet, turned to the given angle (radians); the flamer keeps it.</summary>
    public ParticleSystem MakeFlame(Vector3 _pos, float _angle)
    {
        return MakeParticle("Flame", _pos, _angle);
    }

    /// <summary>Fire burning on a unit, turned to the given angle (radians); the unit keeps it.</summary>
    public ParticleSystem MakeOnFire(Vector3 _pos, float _angle)
    {
        return MakeParticle("OnFire", _pos, _angle);
    }

    ParticleSystem MakeParticle(string _name, Vector3 _pos, float _angle)
    {
        Quaternion rot = Quaternion.AngleAxis(_angle * Mathf.Rad2Deg, Vector3.forward);
        GameObject go = Create(_name, _pos, rot);
        return go != null ? go.GetComponent<ParticleSystem>() : null;
    }

    /// <summary>Hits every enemy ground unit along the flame from _from to _to.</summary>
    public void MakeFlameDetector(Vector3 _from, Vector3 _to, AttackerInfo2D _atkInfo)
    {
        List<BasicUnit> enemies = _atkInfo.IsA() ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        Vector3 seg = _to - _from;
        seg.z = 0f;
        float segLenSqr = seg.sqrMagnitude;
        List<BasicUnit> hit = new List<BasicUnit>();
        foreach (BasicUnit unit in enemies)
        {
            if (unit == null || unit.Category == ArmyCategory.AIRFORCE)
            {
                continue;
            }
            Vector3 p = unit.transform.position - _from;
            p.z = 0f;
            float t = segLenSqr > 0f ? Mathf.Clamp01(Vector3.Dot(p, seg) / segLenSqr) : 0f;
            Vector3 off = p - seg * t;
            if (off.sqrMagnitude <= FLAME_WIDTH * FLAME_WIDTH)
            {
                hit.Add(unit);
            }
        }
        foreach (BasicUnit unit in hit)
        {
            unit.BeAttack(_atkInfo);
        }
    }
}
