/*
 * Shared behaviour of a battle unit on top of StateableUnit. Init loads stats from configuration,
 * derives the mode flags from the global state, parents the unit under its side's collective and
 * starts a 0.5 s fade-in. Every Update advances that fade, applies medic healing and burning
 * damage (isONA units only count the fire down), syncs the effect icons and attaches a shadow
 * controller on the battlefield. The BeAttack overloads, burning and ForceDestroy lower health and
 * can end in StartDie, while Retired goes straight to InternalDestroy. Facing, draw order, defence
 * and speed changes are also handled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = MyDebug.Debug;


public class GeneralUnit : StateableUnit
{
	public Transform[] 		layerOrder;       // 需要更新层级的对象
	protected Vector3		curPosition;
	protected ParticleSystem healParticle;
	protected ParticleSystem firePar;
	Transform shadow;
	protected List<PackedSprite> sprs = new List<PackedSprite>();
	protected List<string> bones = new List<string>();


	float medicIntervalTime = 0;

	float OriAvoidRate;//无防御命中率

    public Vector3 CurPosition
    {
        get { return curPosition; }
    }

	public override void Regression()
	{
		base.Regression();
		// State, position and the burn timer go back to idle defaults; the fire particle is
		// stopped and cleared but kept.
		curState     = UnitState.Idle;
		preState     = UnitState.Idle;
		curPosition = Vector3.zero;
		onFireTime = 0;
		if (null != firePar)
		{
			firePar.Stop();
			firePar.Clear();
		}
	}

	protected override void Start()
	{
		if (isReady)
			return;
		
		// base 是单元最先执行初始化的, 一定要把在boss之前被部分初始化的方法之类写在这里
		base.Start();
	}

	public override void Init(string _unitCode, bool _isA, int _level )
	{
	
		base.Init( _unitCode, _isA, _level );
		
		// 基本信息赋值
		unitCode = _unitCode;
		isA = _isA;
		level = _level;

		// 从配表里读取数值
		ArmyAttributeConfigurator2D.ConfigAttribute(this);

		attackerInfo = new AttackerInfo2D( this );
        GlobalStateKeeper state = GlobalStateKeeper.Instance;
		bool isMedicMode = state.IsInState(GlobalState.MedicMode);
		bool isPVE = state.IsInState(GlobalState.PVE);
		bool isMulPVP = state.IsInState(GlobalState.MulPVP);
		// Only side A units outside medic mode show their path.
		isShowPath = isA && !isMedicMode;

		if ( isMedicMode || isPVE ) // 医疗模式 或者 PVE进入
		{
			// Medic mode and PVE clear both flags. Otherwise the flags are set only in multiplayer
			// PVP: isONA for the other side and isOA for the local side.
			isONA = isOA = false;
		}
		else // 正常模式
		{
			isONA = !_isA && isMulPVP;	// isA 表示属于本地玩家, A阵营是当前本地玩家的阵营
			isOA = isA && isMulPVP;
		}

		if (!isMedicMode)
            transform.parent = UnitManager2D.Instance.GetCollective(_isA);		

		// When isStarted is already set, Start is called again now that the configuration has been
		// loaded.
		if ( isStarted )
			Start();
		
		InitCompleted();

		GetRenderers();

		// New units fade in from transparent over 0.5 s, and both BeAttack overloads ignore hits
		// while this fade runs.
		AlphaFromTo(0, 1f, 0.5f);
	}

	void OnDestroy()
	{
        Regression();
	}
	protected override void GetRenderers()
	{
	}

	public override void SetAlpha( float alpha )
	{
	}

	public override void AlphaFromTo( float _srcAlpha, float _destAlpha, float time ){
		srcAlpha = _srcAlpha;
		destAlpha = _destAlpha;
		SetAlpha( srcAlpha );
		alphaTimer = alphaTime = time;
	}


	protected override void Update()
	{
		base.Update();
		// 渐变处理
		if( alphaTimer > 0 ){
			alphaTimer -= Time.deltaTime;
			if( alphaTimer < 0 ){
				SetAlpha( destAlpha );
				alphaTimer = 0;
        	}
        	else {
				// With alphaTime 0.5 and alphaTimer at 0.25, the lerp factor is 1 - 0.25/0.5 =
				// 0.5, halfway between the source and destination alpha.
				SetAlpha(Mathf.Lerp(srcAlpha,destAlpha,1-alphaTimer/alphaTime));
			}
		}

		if( !isONA )
		{
			if (isHealing)
			{
				MedicRecoverHealth();
			}

			if (onFireTime > 0 )
			{
				OnFireCutHealth();
			}
		}
		else if (onFireTime > 0)
		{
			// For isONA units only the fire timer runs down here; their health is neither healed
			// nor burned by these timers.
			onFireTime -= Time.deltaTime;
			if (onFireTime < 0)
			{
				OutFire();
			}
		}

		UpdateAffectMgr();

		//动态给兵添加影子 
        if (GlobalStateKeeper.Instance.IsInState(GlobalState.BattleField))
        {
            // The search repeats every frame until a shadow child is found, and ShadowControl is
            // added only if it is not already there.
            if (shadow == null && unitCode != null)
            {
                shadow = transform.FindChild("shadow");
                if (shadow == null) // 兵团根节点下没有 shadow, 尝试从子节点中找
                    shadow = transform.FindChild("Sprs/shadow");
                if (shadow != null && shadow.GetComponent<ShadowControl>() == null)
                    shadow.gameObject.AddComponent<ShadowControl>();
            }
        }
	}

	void UpdateAffectMgr()
	{
		if (affectMgr)
		{
			// Each icon is toggled only when its hidden flag equals the effect's active flag, that
			// is, when the two are out of step.
			if (isHealing == affectMgr.isHideHeal)
			{
				affectMgr.HideHeal(!isHealing);
			}
			if (isPowerUp == affectMgr.isHideAtk)
			{
				affectMgr.HideAtk(!isPowerUp);
			}
			if (isInDefence == affectMgr.isHideDef)
			{
				affectMgr.HideDef(!isInDefence);
			}
		}
	}
	public override void OnFire(float _fireValue)
	{
		// A unit already burning ignores a new ignition, so neither the duration nor fireValue is
		// refreshed until the current fire ends.
		if (onFireTime > 0)
			return;

		onFireTime = EtceteraValue.flameSustainTime;

		fireValue = _fireValue;

		if (null == firePar)
		{
			// The fire particle is created once, 10 units above the unit, and parented to it so it
			// follows the unit.
			firePar = BulletMgr2D.instance.MakeOnFire( DataUtil.GetVisableZ(transform.position + new Vector3(0, 10, 0)), 0 );
			firePar.transform.parent = transform;
		}

		firePar.Play();
	}

    public override void OutFire()
	{
		firePar.Stop();
	}

    public override void UpdateTarget(BasicUnit _targetUnit)
    {
        target = _targetUnit;
    }

	protected bool IsTargetDestroy()
	{
        if (target == null || target.Health < float.Epsilon)
			return true;
		else
			return false;
	}

    public override void ResetFaceDir(UnitDirection _faceDir)
    {
	    // The first call, while faceDirection is still DEFAULT, always rebuilds draw order.
	    if (faceDirection == UnitDirection.DEFAULT)
		    ResetLayerOrder();

		if (_faceDir == UnitDirection.DEFAULT)
		{
			Debug.LogError("Do not set init move direction ! You need not do this any more!");
			return;
		}

		faceDirection = _faceDir;
		// Rotation and draw order are redone only when the transform's actual facing differs from
		// the request.
		if (_faceDir == GetFaceDirection())
			return;
			
		RotateToDirection(faceDirection);
        ResetLayerOrder();
    }

    void RotateToDirection(UnitDirection _direction)
    {
        Vector3 rotation = Vector3.zero;
        // Facing right is a 180 degree turn about Y; any other value leaves the rotation at zero,
        // the same as LEFT.
        if (_direction == UnitDirection.RIGHT)
        {
            rotation.y = 180f;
        }
        else if (_direction == UnitDirection.LEFT)
        {
            rotation.y = 0f;
        }
        _transform.rotation = Quaternion.Euler(rotation);
    }

    protected virtual UnitDirection GetFaceDirection()
    {
        // A right axis pointing against world right means the unit has been turned 180 degrees, so
        // it faces right.
        if (Vector3.Dot(_transform.right, Vector3.right) < 0)
            return UnitDirection.RIGHT;
        else
            return UnitDirection.LEFT;
    }

	private void ResetLayerOrder()
	{
		if (null != layerOrder)
		{	
			Vector3 pos;
			float interval = 0.00001f;
			float z = _transform.position.z;
			for (int i = 0; i < layerOrder.Length; i++)
			{
				pos = layerOrder[i].position;
				// Each listed child sits slightly further along z: with unit z 5, the child at
				// index 2 goes to 5.00002.
				pos.z = z + interval * i;
				layerOrder[i].position = pos;
			}	
		}
	}

	protected override bool IsFacedPoint( Vector3 _point )
	{
        UnitDirection direction = GetFaceDirection();
        // Only points on the side the unit faces count; a point with equal x counts for neither
        // direction.
        return (direction == UnitDirection.LEFT && _point.x < _transform.position.x) || (direction == UnitDirection.RIGHT && _point.x > _transform.position.x);
	}

	public override void BindHealthBar( HealthBar2D _healthBar )
	{
		if( _healthBar == null ){
			healthBar = null;
			affectMgr = null;
			return;
		}

		healthBar = _healthBar;
		affectMgr = healthBar.affectMgr;

		// The bar's offset above the unit grows with bar size: 110 for S, 120 for M and 130 for
		// anything else.
		float y = 0.0f;
        if (healthBar.Size == HealbarSize.S)
        {
            y = 110;
        }
        else if (healthBar.Size == HealbarSize.M)
        {
            y = 120;
        }
        else
        {
            y = 130;
        }
        
		_healthBar.BindOwner( this, Vector3.up * y);
	}

	void MedicRecoverHealth()
	{
		if (Health >= maxHealth || curState == UnitState.Die)
		{
			return;
		}

		if (!IsONA)
		{
			// Time accumulates until it reaches medicInterval; on that frame the timer resets to 0
			// and one heal is applied.
			if (medicIntervalTime < medicInterval)
			{
				medicIntervalTime += Time.deltaTime;
			}
			else	// 间隔时间到
			{
				medicIntervalTime = 0;
				if (null == healParticle)
				{
					Transform Obj = transform.FindChild("HealParticle");
					if (null != Obj)
					{
						healParticle = Obj.GetComponent<ParticleSystem>();	
						healParticle.simulationSpace = ParticleSystemSimulationSpace.Local;
					}
				}

				if (null != healParticle)
				{
					healParticle.Play();
					healParticle.time = 0;
				}
				// A full interval's worth is healed at once and capped at maxHealth: medicValue 10
				// with medicInterval 2 adds 20 health every 2 s.
				float tmpValue = medicValue * medicInterval;
				Health = Mathf.Min(Health + tmpValue, maxHealth);

				UnitsAudioHelper.PlayClip("Healing", transform.position);
				
				if (null != healthBar)
				{
					healthBar.RefreshValue();
				}
			}
		}
	}

	public override void BeAttack(AttackerInfo2D _attacker)
	{
		BeAttack(_attacker, 1.0f);
	}

	public override void BeAttack(float _attack, string _attackerCode)
	{

		// Hits are ignored during an alpha fade and on a unit already at zero health.
		if (alphaTimer > 0)
			return;
		
		if (Health < float.Epsilon )
			return;
		
		// The attacker is recorded even for isONA units, whose health this method leaves
		// unchanged. The soldier's StartDie reads this record to choose its kill effect.
		atkRecord.Record(_attackerCode);
		
		if ( !IsONA )
		{
			if (isInDefence)
			{
				// Defence first removes a share of the hit, then scales the rest by
				// defenceATKRate.
				_attack -= _attack * extraProtect * START_MOVE_DELAY;
				_attack *= EtceteraValue.defenceATKRate;
			}

			if (_attack < 0)
				_attack = 0;

			Health -= _attack;

			if (null != healthBar)
			{
				healthBar.RefreshValue();
			}
			
			if( Health < float.Epsilon)
			{
				// This check keeps a second lethal hit from starting death twice.
				if (curState == UnitState.Die)
					return;

				destroyType = DestroyType.Killed;

				StartDie();
			}

		}
	}

	public override void BeAttack( AttackerInfo2D _attacker, float _mul)
	{		
		if ((alphaTimer > 0))
			return;

		if (Health < float.Epsilon )
			return;

		float _attack = _attacker.GetRuntimeRealPowerOneShoot(category);
		if (_attacker.IsFlamer)
		{
			// Burn damage is based on the raw shot, before defence and _mul, scaled by the attack
			// count per interval; OnFire ignores it if the unit is already burning.
			OnFire(EtceteraValue.flameSustainHurtRate * _attack * _attacker.GetAtkCountPerInterval());
		}
		atkRecord.Record(_attacker.AttackerCode);

		if (!IsONA)
		{
			if (isInDefence)
			{
				_attack -= _attack * extraProtect * START_MOVE_DELAY;
				_attack *= EtceteraValue.defenceATKRate;
			}
			// The multiplier applies after defence, and the result is floored at 0 so a hit never
			// heals.
			_attack *= _mul;
			if (_attack < 0)
				_attack = 0;
			Health -= _attack;

			if (null != healthBar)
			{
				healthBar.RefreshValue();
			}
			
			// Listeners are notified before the death check, so they see the hit even when it is
			// lethal.
			UnitManager2D.Instance.DispatchUnitBeAttack(_attacker, this);
			if (Health < float.Epsilon)
			{
				if (curState == UnitState.Die)
					return;

				destroyType = DestroyType.Killed;

				StartDie();
			}
		}
	}

	void OnFireCutHealth()
	{
		// The timer counts down before the health checks, so the fire still goes out on a dead
		// unit.
		onFireTime -= Time.deltaTime;
		if (onFireTime < 0)
		{
			OutFire();
		}
		
		if (Health < float.Epsilon || curState == UnitState.Die)
			return;
		
		if (!IsONA)
		{
			// fireValue is damage per second, applied in proportion to the frame time.
			Health = Health - fireValue * Time.deltaTime;

			if (null != healthBar)
			{
				healthBar.RefreshValue();
			}
			
			if (Health < float.Epsilon)
			{
				if (curState == UnitState.Die)
					return;

				destroyType = DestroyType.Killed;

				StartDie();
			}
		}
	}

	protected override void InternalDestroy()
	{
		// Setting health to -1 makes BeAttack and IsTargetDestroy treat this unit as dead from now
		// on.
		Health = -1;
		UnitManager2D.Instance.InternalDestroy(this);
	}
	
	public override void ForceDestroy(string killerCode)
	{
		if (curState == UnitState.Die)
			return;
		
		destroyType = DestroyType.Killed;
		
		atkRecord.Record(killerCode);
		
		Health = -1;
		if (null != healthBar)
			healthBar.RefreshValue();
		
		StartDie();
	}
	
	public override void Retired()
	{
		if (curState == UnitState.Die)
			return;
		
		destroyType = DestroyType.Retired;
		
		// Retired units record no attacker and skip StartDie and its effects, going straight to
		// InternalDestroy.
		atkRecord.Record(null);
		
		if (null != healthBar)
			healthBar.RefreshValue();
		
		PreEnterDie();
		
		InternalDestroy();
	}

	public override void SpeedUp( float _rate )
	{
		base.SpeedUp( _rate );
		// Changes add up in units of normalSpeed: normalSpeed 100 with rate 0.2 adds 20, and
		// SetSpeedRate then rescales the run animation.
		speed += normalSpeed * _rate;
	    SetSpeedRate();
	}

	public override void SpeedDown( float _rate )
	{
		base.SpeedDown( _rate );
		speed -= normalSpeed * _rate;
        SetSpeedRate();
	}

	public override void TurnNormalSpeed()
	{
		base.TurnNormalSpeed();
		speed = normalSpeed;
        SetSpeedRate();
    }

	public override void EnterDefence()
	{
		isInDefence = true;
		OriAvoidRate = AvoidRate;
		// The original rate is kept for ExitDefence. The new rate means avoidance succeeds if
		// either source avoids: AvoidRate 0.2 with defenceAvoidRate 0.5 gives 1 - 0.8 × 0.5 = 0.6.
		AvoidRate = 1 - (1 - AvoidRate ) * ( 1 - EtceteraValue.defenceAvoidRate);

	}

	public override void ExitDefence()
	{
		isInDefence = false;
		AvoidRate = OriAvoidRate;
	}
	
	public bool IsCRI()
	{
		// criRate is read as a percentage on a 1 to 100 roll: criRate 25 gives a critical for
		// rolls below 25, about 24 % of the time.
		if (UnityEngine.Random.Range(1f, 100f) < criRate)
			return true;
		return false;
	}
		
	public override void FogRendererUpdate(bool isVisible)
	{
		// isInFog is flipped only when it disagrees with the visibility just reported.
		if( isInFog == isVisible ){
			isInFog = !isVisible;
		}
	}
	public override void RemoteSynHealth(float _healthValue,double _timestamp)
	{
		// Health is overwritten with the synced value, and no death check happens here.
		Health = _healthValue;
        if (healthBar != null) {
	        healthBar.RefreshValue();
        }
    }
}
