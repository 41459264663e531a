/*
 * Runs a ground unit's rendering tint, path orders, target search, attack fallback and attack
 * boosts on top of MovableUnit. Path orders come in through AddPathPoint or SetPathPoints and go
 * to the move component. Whether the unit starts moving at once then depends on its state, on
 * nearby enemies, and on whether the path heads against its side's assault direction.
 * AttackProgress rechecks the target and hands off to TarOutAtkRangeWhenAtk, which picks a new
 * target, idle or move. Attack power is the sum of a commander boost and a timed super boost,
 * rewritten into attackerInfo.powerUpValue whenever either part changes.
 */
using UnityEngine;
using System.Collections;
using ConfigDeal;
using System.Collections.Generic;

public class GroundMovableUnit : MovableUnit
{
    public SmoothMoves.BoneAnimation _anim;
    public Transform myFirePos;
    /// <summary>
    /// Set to 0 by Regression; GunRotatableTank._Fire compares it with the id it was started with
    /// and ends its burst when they differ.
    /// </summary>
    protected int fireCoroutineID;
    public UnitColorManager unitColorMgr;

    /// <summary>
    /// True after Regression or ClearPath and cleared by any path order. AddPathPoint lets a
    /// retreat point start movement out of combat only while this is true, so only the first point
    /// of a newly drawn path can do it.
    /// </summary>
    private bool isFreshPathPoint = true;
	
	/// <summary>
	/// The two boost parts are kept apart so that ending one leaves the other in the summed
	/// powerUpValue.
	/// </summary>
	private float powerUpByCommander;
	private float powerUpBySuper;

    protected override void Awake()
    {
        base.Awake();
        unitColorMgr = transform.GetComponent<UnitColorManager>();

        // The control is added only when missing, so the animation object never carries two, and
        // it is then bound to this unit.
        AnimEnableControl animControl = _anim.gameObject.GetComponent<AnimEnableControl>();
        if (animControl == null)
        {
            animControl = _anim.gameObject.AddComponent<AnimEnableControl>();
        }
        animControl.BindUnit(this);
    }

    public override void Regression()
    {
        base.Regression();
        fireCoroutineID = 0;
        isFreshPathPoint = true;
    }

    public override void Init(string _unitCode, bool _isA, int _level, Vector3 _targetPoint)
    {
        base.Init(_unitCode, _isA, _level);
    }

    /// <summary>
    /// GroundMoveComponent2 is added only if absent. OnArrive is subscribed only when the component
    /// is created here, so calling this again never adds a second OnPathArrive handler.
    /// </summary>
    protected void EquipMoveComponent()
    {
		System.Type moveType = null;
			moveType = typeof(GroundMoveComponent2);
        moveComponent = (MoveComponent2D)GetComponent(moveType);
        if (moveComponent == null)
        {
            moveComponent = (MoveComponent2D)gameObject.AddComponent(moveType);
            moveComponent.OnArrive += OnPathArrive;
        }
    }

    /// <summary>
    /// Rebuilds both lists after the base call. sprs gets every PackedSprite on a child renderer
    /// and bones gets each bone name from the animation's bone source; SetAlpha walks both.
    /// </summary>
    protected override void GetRenderers()
    {
        base.GetRenderers();
        sprs.Clear();
        bones.Clear();

        Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renders)
        {
            PackedSprite spr = render.GetComponent<PackedSprite>();
            if (spr != null)
            {
                sprs.Add(spr);
            }
        }
        foreach (SmoothMoves.AnimationBone bone in _anim.mBoneSource)
        {
            bones.Add(bone.boneName);
        }
    }

    /// <summary>
    /// Sprites carrying LevelSprControl keep their own alpha. With a UnitColorManager, the alpha
    /// goes only through its color; without one, each bone is tinted white at that alpha with full
    /// blend weight.
    /// </summary>
    public override void SetAlpha(float alpha)
    {
        base.SetAlpha(alpha);
        foreach (PackedSprite spr in sprs)
        {
            if (spr.GetComponent<LevelSprControl>() != null)
            {
                continue;
            }
            Color color = spr.color;
            color.a = alpha;
            spr.SetColor(color);
        }

        if (unitColorMgr != null)
        {
            Color color = unitColorMgr.color;
            color.a = alpha;
            unitColorMgr.color = color;
        }
        else
        {
        foreach (string boneName in bones)
        {
                _anim.SetBoneColor(boneName, new Color(1f, 1f, 1f, alpha), 1f);
        }
    }
    }

    protected virtual string GetGunTransName()
    {
        return "gun";
    }

    /// <summary>
    /// Re-parents myFirePos under the sprite named by GetGunTransName and zeroes its local
    /// rotation, so the fire point follows the gun as it animates. If the sprite is missing, only
    /// an error is logged and the fire point stays where it was.
    /// </summary>
    protected virtual void ManagerFirePos()
    {
        //Find pos
        Transform gunSpriteTrans = _anim.GetSpriteTransform(GetGunTransName());
        if (gunSpriteTrans != null)
        {
            myFirePos.parent = gunSpriteTrans;
            myFirePos.localRotation = Quaternion.identity;
        }
        else
        {
            MyDebug.Debug.LogError(unitCode + "   Can not Find gunSpriteTrans ");
        }
    }

    #region AttackHandle

    /// <summary>
    /// A destroyed target is handled first. The range recheck runs only when not isONA and only
    /// once confirmTargetInterval has passed since lastConfirmTargetTime, which
    /// IsTargetInAttackRange itself refreshes. For example, with an interval of 0.5, a last check
    /// at 10.0 and the time now 10.3, the check is skipped and the unit may still fire.
    /// </summary>
    public override void AttackProgress()
    {
        if (IsTargetDestroy())
        {
            TarDestroyWhenAtk();
            return;
        }
        if (!isONA && Time.time - lastConfirmTargetTime > EtceteraValue.confirmTargetInterval && !IsTargetInAttackRange(target))
        {
            TarOutAtkRangeWhenAtk();
            return;
        }
        if (Time.time - lastAttackTime > attackInterval)
        {
            Fire(target);
        }
    }

    #endregion

    #region interface

    /// <summary>
    /// The health bar is refreshed only when the requested value differs from isSelected.
    /// </summary>
    public override void SetSelected(bool _isSelected)
    {
        base.SetSelected(_isSelected);
        if (_isSelected == isSelected)
        {
            return;
        }
        isSelected = _isSelected;
        if (healthBar != null)
        {
            healthBar.RefreshValue();
        }
    }

    public override void ResetMoveDir(UnitDirection _moveDir)
    {
        base.ResetMoveDir(_moveDir);
    }

    /// <summary>
    /// Faces the unit in its side's assault direction as reported by BattleManager.
    /// </summary>
    protected override void ResetDefaultMoveDir()
    {
        UnitDirection moveDir = BattleManager.Inst.GetAssultDirection(isA);
		ResetMoveDir(moveDir); 
    }

    /// <summary>
    /// Only a moving unit is switched to idle; other states are left alone.
    /// </summary>
    public override void StopMove()
    {
        if (curState == UnitState.Move)
        {
            StartIdle();
        }
    }

    public override void ShowCircle(int num)
    {
        moveComponent.ShowCircle(num);
    }

    /// <summary>
    /// Dead units ignore the point; otherwise it is appended and drawn. While attacking, preState
    /// becomes Move so the path resumes once the target is lost, and only a fresh retreat point
    /// breaks off the attack. A unit neither moving nor attacking moves at once if no enemy is
    /// near, and otherwise only for a fresh retreat point. A unit already moving needs nothing
    /// more.
    /// </summary>
    public override void AddPathPoint(Vector3 _point)
    {
        if (curState == UnitState.Die)
        {
            return;
        }
        if (moveComponent != null)
        {
            moveComponent.AddPathPoint(_point);
            moveComponent.DrawPath(isShowPath);
        }

        if (!IsONA)
        {
            if (curState == UnitState.Attack)
            {
                preState = UnitState.Move;
                if (isFreshPathPoint && IsRetreatPoint(_point))
                {
                    StartMove();
                }
            }
            else if (curState != UnitState.Move)
            {
                if (NearEnemyCnt() == 0)
                {
                    StartMove();
                }
                else if (isFreshPathPoint && IsRetreatPoint(_point))
                {
                    StartMove();
                }
            }
        }

        isFreshPathPoint = false;
    }

    /// <summary>
    /// The old path is cleared even for a dead unit, before the death check. Unlike AddPathPoint,
    /// only an Idle unit may start here, and the retreat test uses the whole path via IsRetreatPath
    /// without regard to isFreshPathPoint.
    /// </summary>
    public override void SetPathPoints(Vector3[] _points)
    {
        if (moveComponent != null)
        {
            moveComponent.ClearPath();
        }
        base.SetPathPoints(_points);
        if (curState == UnitState.Die)
        {
            return;
        }
        if (moveComponent != null)
        {
            moveComponent.SetPathPoints(_points);
            moveComponent.DrawPath(false);
        }

        if (!IsONA)
        {
            if (curState == UnitState.Attack)
            {
                preState = UnitState.Move;
                if (IsRetreatPath(_points))
                {
                    StartMove();
                }
            }
            else if (curState == UnitState.Idle)
            {
                if (NearEnemyCnt() == 0)
                {
                    StartMove();
                }
                else if (IsRetreatPath(_points))
                {
                    StartMove();
                }
            }
        }

        isFreshPathPoint = false;
    }

    /// <summary>
    /// Null or empty gives false. One point decides alone; otherwise the first two points must both
    /// be retreat points. For example, with assault RIGHT and the unit at x=100, points at x=80 and
    /// x=120 give false because the second leads forward.
    /// </summary>
    private bool IsRetreatPath(Vector3[] _points)
    {
        bool isR = false;
        if (_points != null)
        {
            if (_points.Length == 1)
            {
                if (IsRetreatPoint(_points[0]))
                {
                    isR = true;
                }
            }
            else if (_points.Length > 1)
            {
                if (IsRetreatPoint(_points[0]) && IsRetreatPoint(_points[1]))
                {
                    isR = true;
                }
            }
        }
        return isR;
    }

    /// <summary>
    /// Only x is compared, and a point at the unit's own x counts as a retreat. For example, with
    /// assault LEFT and the unit at x=50, a point at x=40 gives false (advance) and a point at x=60
    /// gives true.
    /// </summary>
    public override bool IsRetreatPoint(Vector3 _to)
    {
        bool isR = true;
        float offsetX = _to.x - _transform.position.x;
        if (offsetX != 0f)
        {
            UnitDirection unitDir = BattleManager.Inst.GetAssultDirection(isA);
            if (offsetX > 0f && unitDir == UnitDirection.RIGHT)
            {
                isR = false;
            }
            else if (offsetX < 0f && unitDir == UnitDirection.LEFT)
            {
                isR = false;
            }
        }
        return isR;
    }

    /// <summary>
    /// Re-arms isFreshPathPoint so the next drawn path can again pull the unit out of combat.
    /// </summary>
    public override void ClearPath()
    {
        isFreshPathPoint = true;
        if (moveComponent != null)
        {
            moveComponent.ClearPath();
        }
    }

    /// <summary>
    /// At the end of the path the unit goes idle, unless it is isONA or dead.
    /// </summary>
    protected override void OnPathArrive()
    {
        if (isONA)
        {
            return;
        }
        if (curState == UnitState.Die)
        {
            return;
        }
        StartIdle();
    }

    public override bool IsOnTheWay()
    {
        if (moveComponent != null)
        {
            return moveComponent.IsOnTheWay();
        }
        return false;
    }

    /// <summary>
    /// Without a move component, the current position stands in as the next waypoint.
    /// </summary>
    public override Vector3 GetNextWayPoint()
    {
        if (moveComponent != null)
        {
            return moveComponent.GetNextWayPoint();
        }
        return _transform.position;
    }

    public override void SetNextWayPoint(Vector3 _nextPoint)
    {
        if (moveComponent != null)
        {
            moveComponent.SetNextWayPoint(_nextPoint);
        }
    }

    #endregion

    #region fire&whenAtack
    /// <summary>
    /// The base versions do nothing; GunRotatableTank in this document overrides _Fire.
    /// </summary>
    protected virtual void Fire(BasicUnit _target)
    {

    }

    protected virtual IEnumerator _Fire(int _fireCoroutineID)
    {
        yield return null;
    }

    /// <summary>
    /// Tries a new target first. Failing that, it returns while the "fire" clip, now set to play
    /// once, is still running, so a later call finishes the switch. Then enemies still within scan
    /// range but not targetable mean idle; GlobalStateKeeper state 64 means move. Otherwise
    /// preState decides: Move resumes the path and redraws it, anything else idles.
    /// </summary>
    protected override void TarOutAtkRangeWhenAtk()
    {
        if (isONA)
        {
            return;
        }
        SearchTarget();
        if (target != null)
        {
            StartAttack(target);
        }
        else
        {
            _anim["fire"].wrapMode = WrapMode.Once;
            if (_anim.IsPlaying("fire"))
            {
                return;
            }
            if (NearEnemyCnt() > 0)
            {
                StartIdle();
            }
            else if (GlobalStateKeeper.Instance.IsInState(64))
            {
                StartMove();
            }
            else
            {
                switch (preState)
                {
                    case UnitState.Move:
                        StartMove();
                        if (moveComponent != null)
                        {
                            moveComponent.DrawPath(isShowPath);
                        }
                        break;
                    default:
                        StartIdle();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A destroyed target takes the same fallback as one that left range.
    /// </summary>
    protected override void TarDestroyWhenAtk()
    {
        TarOutAtkRangeWhenAtk();
    }

    #endregion

    #region search&target

    /// <summary>
    /// No search while retreating or at zero health. Otherwise a search is due only with no target
    /// and after unitSearchInterval since lastSearchTime.
    /// </summary>
    public override bool IsNeedSearch()
    {
        if (isRetreating || Health < float.Epsilon)
        {
            return false;
        }
        if (Time.time - lastSearchTime > EtceteraValue.unitSearchInterval && target == null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// lastConfirmTargetTime is stamped even for a null target. The distance ignores z, is measured
    /// from the leader when there is one, and is compared as a squared value against
    /// CalcSqrtScanRange. A target at (30,40) from (0,0) gives 2500 and passes if that value is at
    /// least 2500.
    /// </summary>
    public override bool IsTargetInAttackRange(BasicUnit _targetUnit)
    {
        lastConfirmTargetTime = Time.time;
        if (_targetUnit == null)
        {
            return false;
        }
        if (!IsFacedPoint(_targetUnit.transform.position))
        {
            return false;
        }
        Vector3 pos = _transform.position;
        if (leaderTrans != null)
        {
            pos = leaderTrans.position;
        }
        float _scanRange = CalcSqrtScanRange();
        Vector3 tarOffset = _targetUnit.transform.position - pos;
        tarOffset.z = 0f;
        if (tarOffset.sqrMagnitude > _scanRange)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true for no current unit, or when the current unit is armor and the candidate is
    /// soldiers; every other pair gives false.
    /// </summary>
    protected bool ShouldChangeTarget(BasicUnit curTar, BasicUnit targetTar)
    {
        if (curTar == null)
        {
            return true;
        }
        if (curTar.Category == ArmyCategory.ARMOR && targetTar.Category == ArmyCategory.SOLDIERS)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With a retreating leader this returns null and leaves target and lastConfirmTargetTime
    /// untouched. Otherwise it scans the opposing side's list, skipping null, dead, air and unfaced
    /// units, and measures from the unit's own position, not the leader's. Range is inclusive, and
    /// the pick is written to target.
    /// </summary>
    public override BasicUnit SearchTarget()
    {
        lastSearchTime = Time.time;
        BasicUnit _target = null;
        if (leaderUnit != null && leaderUnit.IsRetreating)
        {
            return null;
        }
        float _sqrtScanRange = CalcSqrtScanRange();
        Vector3 myPos = _transform.position;
        float minSqrtDist = float.MaxValue;
        List<BasicUnit> unitList = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        for (int i = 0; i < unitList.Count; i++)
        {
            BasicUnit _unit = unitList[i];
            if (_unit == null || _unit.Health < float.Epsilon || _unit.Category == ArmyCategory.AIRFORCE)
            {
                continue;
            }
            if (!IsFacedPoint(_unit.transform.position))
            {
                continue;
            }
            Vector3 offset = _unit.transform.position - myPos;
            offset.z = 0f;
            float sqrtDist = offset.sqrMagnitude;
            if (sqrtDist <= _sqrtScanRange)
            {
                // The first hit, or a soldier replacing armor, wins outright; after that only a
                // closer unit replaces it, and armor never replaces a soldier. A soldier found
                // after another soldier is kept only if nearer.
                if (ShouldChangeTarget(_target, _unit))
                {
                    minSqrtDist = sqrtDist;
                    _target = _unit;
                }
                else if (sqrtDist < minSqrtDist && !ShouldChangeTarget(_unit, _target))
                {
                    minSqrtDist = sqrtDist;
                    _target = _unit;
                }
            }
        }
        target = _target;
        lastConfirmTargetTime = Time.time;
        return _target;
    }

    /// <summary>
    /// Counts live non-air enemies strictly inside the squared scan range, measured from the leader
    /// if present. Facing is not checked, so this can be nonzero while SearchTarget finds nothing.
    /// </summary>
    public override int NearEnemyCnt()
    {
        if (Health < float.Epsilon)
        {
            return 0;
        }
        int num = 0;
        var unitLst = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        float _scanRange = CalcSqrtScanRange();
        Vector3 _transPos = _transform.position;
        if (leaderTrans != null)
        {
            _transPos = leaderTrans.position;
        }
        for (int i = 0; i < unitLst.Count; i++)
        {
            BasicUnit curUnit = unitLst[i];
            if (curUnit == null || curUnit.Health < float.Epsilon || curUnit.Category == ArmyCategory.AIRFORCE)
            {
                continue;
            }
            Vector3 offset = curUnit.transform.position - _transPos;
            offset.z = 0f;
            float _sqrtDis = offset.sqrMagnitude;
            if (_sqrtDis < _scanRange)
            {
                num++;
            }
        }
        return num;
    }
    #endregion

    /// <summary>
    /// Scales uniformly so the larger half-extent of the mesh's world bounds matches the given size
    /// on that axis. For example, extents (2,1) and size.x 4 give a scale of 2 on both x and y; z
    /// scale is set to 0.
    /// </summary>
    public override void ResetSize(Vector3 _size)
    {
        SkinnedMeshRenderer sr = _anim.gameObject.GetComponent<SkinnedMeshRenderer>();
        Vector3 meshSize = sr.bounds.extents;
        Vector3 localSize = Vector3.zero;
        if (meshSize.x > meshSize.y)
        {
            localSize.x = _size.x / meshSize.x;
            localSize.y = localSize.x;
        }
        else
        {
            localSize.y = _size.y / meshSize.y;
            localSize.x = localSize.y;
        }
        _transform.localScale = localSize;
    }

    /// <summary>
    /// The checks use Unity's object truthiness, so a destroyed UnitColorManager is skipped as well
    /// as a null one.
    /// </summary>
    public void BeginHealing()
    {
        if (unitColorMgr)
        {
            unitColorMgr.BeginHealing();
        }
    }
    private void BeginPowerUpEffect()
    {
        if (unitColorMgr)
        {
            unitColorMgr.BeginAttackRise();
        }
    }
    private void EndPowerUpEffect()
    {
        if (unitColorMgr)
        {
            unitColorMgr.EndAttackRiseEffect();
        }
    }

    #region support

    /// <summary>
    /// Only records the flag, amount and interval; this class does not apply the healing.
    /// </summary>
    public override void InHeal(int _medicValue, float _medicInterval)
    {
        this.isHealing = true;
        medicValue = _medicValue;
        medicInterval = _medicInterval;
    }

    public override void OutHeal()
    {
        this.isHealing = false;
    }

    /// <summary>
    /// Adds instantly and clamps to maxHealth: with Health 80, max 100 and a value of 30, Health
    /// becomes 100.
    /// </summary>
    public override void InSuperHeal(float _medicValue)
    {
        Health = Mathf.Min(Health + _medicValue, maxHealth);
        if (healthBar != null)
        {
            healthBar.RefreshValue();
        }
    }

    public override void OutSuperHeal()
    {
    }

    /// <summary>
    /// Replaces only the commander part: with a super part of 0.2 and a value of 0.3, powerUpValue
    /// becomes 0.5.
    /// </summary>
    public override void InPowerUp(float _powerUpValue)
    {
        this.isPowerUp = true;
		powerUpByCommander = _powerUpValue;
		attackerInfo.powerUpValue = powerUpByCommander + powerUpBySuper;
    }

    public override void OutPowerUp()
    {
        this.isPowerUp = false;
        if (attackerInfo != null)
        {
			powerUpByCommander = 0f;
			attackerInfo.powerUpValue = powerUpByCommander + powerUpBySuper;
        }
    }
	
	/// <summary>
	/// A new super boost replaces any running one instead of stacking: the old timer is stopped by
	/// name, and its boost and effect are ended. The arguments go through the hashtable because a
	/// coroutine started by name can take at most one argument, and only name-started coroutines
	/// can be stopped by name.
	/// </summary>
	public override void InPowerUpBySuper(float _powerUpValue, float _time)
    {
		base.StopCoroutine("InPowerUpBySuper_Real");
		PowerUpBySuperOver();
		powerUpBySupperArgs.Clear();
		powerUpBySupperArgs.Add("_powerUpValue", _powerUpValue);
		powerUpBySupperArgs.Add("_time", _time);
		base.StartCoroutine("InPowerUpBySuper_Real");
		
		base.StartCoroutine("PowerUpEffect");
	}
	
	private Hashtable powerUpBySupperArgs = new Hashtable();
	/// <summary>
	/// The casts hold because the values were boxed from float parameters. The boost is applied,
	/// held for _time seconds, then removed.
	/// </summary>
	private IEnumerator InPowerUpBySuper_Real()
	{
		float _powerUpValue = (float)powerUpBySupperArgs["_powerUpValue"];
		float _time = (float)powerUpBySupperArgs["_time"];
		powerUpBySuper = _powerUpValue;
		attackerInfo.powerUpValue = powerUpByCommander + powerUpBySuper;
		
		yield return new WaitForSeconds(_time);
		PowerUpBySuperOver();
	}
	
	/// <summary>
	/// Stops the effect loop before clearing the super part, so the tint does not restart after
	/// EndAttackRiseEffect.
	/// </summary>
	private void PowerUpBySuperOver()
	{
		base.StopCoroutine("PowerUpEffect");
		powerUpBySuper = 0f;
        attackerInfo.powerUpValue = powerUpByCommander + powerUpBySuper;
		EndPowerUpEffect();
	}

    /// <summary>
    /// Re-triggers the attack-rise tint every 0.5 s until PowerUpBySuperOver stops it.
    /// </summary>
    private IEnumerator PowerUpEffect()
    {
		while(true)
		{
        BeginPowerUpEffect();
        yield return new WaitForSeconds(0.5f);
		}
    }
    #endregion
}
