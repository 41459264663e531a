/*
 * Makes the battle's explosions and smaller effects from pooled prefabs under
 * Resources/Prefab/Explosion: one explosion sprite whose animation is named after the effect
 * (ExplosionType names, GunSpark, Heal, Healing, AttackRise), the crater left by big blasts, the
 * smoke that marks an air strike's target, the muzzle smoke of tanks and the gold/iron pop-up of a
 * kill reward. Every effect goes back to the pool after its time. It also works out how big a
 * unit's shell burst (weapon scale, from its hit range) and its own death blast (explosion scale,
 * from its size) are.
 */
using System.Collections;
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    private const string PATH = "Prefab/Explosion/";
    private const float EFFECT_TIME = 1f;
    private const float SMOKE_TIME = 1.5f;

    private static ExplosionManager _instance;
    public static ExplosionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
                if (_instance == null)
                {
                    _instance = new GameObject("ExplosionManager").AddComponent<ExplosionManager>();
                }
            }
            return _instance;
        }
    }

    private GameObject explosionPrefab;
    private GameObject holePrefab;
    private GameObject markSmokePrefab;
    private GameObject tankFireSmokePrefab;
    private GameObject unitRewardPrefab;
    private bool inited;

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void InitPrefabs()
    {
        inited = true;
        explosionPrefab = Load("Explosion");
        holePrefab = Load("Hole");
        markSmokePrefab = Load("MarkSmoke");
        tankFireSmokePrefab = Load("TankFireSmoke");
        unitRewardPrefab = Load("PopUnitReward");
    }

    GameObject Load(string _name)
    {
        GameObject go = Resources.Load(PATH + _name) as GameObject;
        if (go == null)
        {
            MyDebug.Debug.LogError(PATH + _name + " not exist");
        }
        return go;
    }

    /// <summary>Loads the prefabs on first use when no loading screen did it (battle scene opened directly).</summary>
    void EnsurePrefabs()
    {
        if (!inited)
        {
            InitPrefabs();
        }
    }

    public PackedSprite MakeExpEffect(ExplosionType _type, Vector3 _pos, Quaternion _rot, float _scale)
    {
        return MakeEffect(_type.ToString(), _pos, _rot, new Vector3(_scale, _scale, 1f), EFFECT_TIME);
    }

    /// <summary>A blast scaled on each axis, leaving a crater of the given size when _makeHole.</summary>
    public PackedSprite MakeExpEffect(ExplosionType _type, Vector3 _pos, Quaternion _rot, float _holeWidth, float _holeHeight, bool _makeHole, float _scaleX, float _scaleY)
    {
        if (_makeHole)
        {
            MakeHole(_pos, _holeWidth, _holeHeight);
        }
        return MakeEffect(_type.ToString(), _pos, _rot, new Vector3(_scaleX, _scaleY, 1f), EFFECT_TIME);
    }

    public void GunSpark(Vector3 _pos)
    {
        MakeEffect("GunSpark", _pos, Quaternion.identity, Vector3.one, EFFECT_TIME);
    }

    public void HealEffect(Vector3 _pos)
    {
        MakeEffect("Heal", _pos, Quaternion.identity, Vector3.one, EFFECT_TIME);
    }

    public void HealingExplosion(Vector3 _pos, float _size, float _time)
    {
        MakeEffect("Healing", _pos, Quaternion.identity, new Vector3(_size, _size, 1f), _time);
    }

    public void AttackRiseExplosion(Vector3 _pos, float _size, float _time)
    {
        MakeEffect("AttackRise", _pos, Quaternion.identity, new Vector3(_size, _size, 1f), _time);
    }

    public void MakeOverExp(Vector3 _pos, float _scale)
    {
        MakeExpEffect(ExplosionType.BZB, _pos, Quaternion.identity, 100f * _scale, 40f * _scale, true, _scale, _scale);
    }

    public void FortExplosion(Vector3 _pos)
    {
        MakeExpEffect(ExplosionType.BZSUPERBOMB, _pos, Quaternion.identity, 300f, 120f, true, 2f, 2f);
        MakeExpEffect(ExplosionType.BZB, _pos + Vector3.up * 50f, Quaternion.identity, 1.5f);
        MakeExpEffect(ExplosionType.BZB, _pos - Vector3.up * 50f, Quaternion.identity, 1.5f);
    }

    public void MakeMarkSmoke(string _unitCode, Vector3 _pos)
    {
        EnsurePrefabs();
        if (markSmokePrefab == null)
        {
            return;
        }
        GameObject go = ObjectPoolManager.createPooled(markSmokePrefab, _pos, Quaternion.identity);
        go.GetComponent<MarkSmoke>().Init(_unitCode);
    }

    public void TankFireSmoke(Vector3 _pos, bool _isA)
    {
        EnsurePrefabs();
        if (tankFireSmokePrefab == null)
        {
            return;
        }
        // Smoke blows forward from the muzzle, so it is turned round for the right-hand side.
        Quaternion rot = BattleManager.Inst.GetBattleSite(_isA) == BattleSite.Right ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.identity;
        GameObject go = ObjectPoolManager.createPooled(tankFireSmokePrefab, _pos, rot);
        ParticleSystem par = go.GetComponent<ParticleSystem>();
        if (par != null)
        {
            par.Clear();
            par.Play();
        }
        StartCoroutine(ReturnLater(go, SMOKE_TIME));
    }

    public void PopUnitReward(Vector3 _pos, int _gold, int _iron)
    {
        EnsurePrefabs();
        if (unitRewardPrefab == null || (_gold <= 0 && _iron <= 0))
        {
            return;
        }
        GameObject go = ObjectPoolManager.createPooled(unitRewardPrefab, _pos, Quaternion.identity);
        // The unit reward is paid in gold coins (Player.Silver) and iron; the first slot is diamonds.
        go.GetComponent<PopGoldAndIron>().Init(0, _gold, _iron);
    }

    /// <summary>Burst size of a unit's shells: its hit range over 100, at least 0.5.</summary>
    public float GetWeaponScale(string _unitCode)
    {
        UnitInitAttr attr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
        if (attr == null || attr.damageDist <= 0f)
        {
            return 1f;
        }
        return Mathf.Clamp(attr.damageDist / 100f, 0.5f, 3f);
    }

    /// <summary>Size of a unit's own death blast, growing with its population cost.</summary>
    public float GetExplosionScale(string _unitCode)
    {
        UnitInitAttr attr = BasicAttrManager.instance.GetUnitInitAttr(_unitCode);
        if (attr == null)
        {
            return 1f;
        }
        return Mathf.Clamp(0.5f + attr.popu * 0.25f, 0.5f, 2.5f);
    }

    void MakeHole(Vector3 _pos, float _width, float _height)
    {
        EnsurePrefabs();
        if (holePrefab == null)
        {
            return;
        }
        GameObject go = ObjectPoolManager.createPooled(holePrefab, _pos, Quaternion.identity);
        go.GetComponent<HoleScript>().Init(_width, _height);
    }

    PackedSprite MakeEffect(string _anim, Vector3 _pos, Quaternion _rot, Vector3 _scale, float _time)
    {
        EnsurePrefabs();
        if (explosionPrefab == null)
        {
            return null;
        }
        GameObject go = ObjectPoolManager.createPooled(explosionPrefab, _pos, _rot);
        go.transform.localScale = _scale;
        PackedSprite spr = go.GetComponent<PackedSprite>();
        spr.Hide(false);
        spr.PlayAnim(_anim);
        StartCoroutine(ReturnLater(go, _time));
        return spr;
    }

    IEnumerator ReturnLater(GameObject _go, float _time)
    {
        yield return new WaitForSeconds(_time);
        ObjectPoolManager.destroyPooled(_go);
    }
}
