/*
 * A scout aircraft that flies toward its target point and reveals the area there. Init stores the
 * point. Start sets direction, registers the unit, starts MC_Aircraft with an arrival distance of
 * 400 and computes watchTime. OnSteeringComplete spawns a pooled PointRevealer at the unit's
 * position and starts it with watchTime and a 400 by 600 vector. Dying plays no animation: the
 * unit plays the explosion sound, shows a blast only if an attacker is recorded, and exits at
 * once.
 */
using UnityEngine;

public class Watcher : GeneralUnit 
{
	/// <summary>
	/// Extra watch time added for each level above 1.
	/// </summary>
	public const int PER_LEV = 1;

	private Vector3 targetPoint;			// 预期目标飞行点
	private float watchTime;
	protected MC_Aircraft moveComponent;


	public override void Regression()
	{
		base.Regression();
		targetPoint = Vector3.zero;
		watchTime = 0.0f;
		if (moveComponent != null)
		{
			moveComponent.Inactivate();
		}
	}
	
	//根据传入参数初始化
	public override void Init(string _unitCode, bool _isA, int _level, Vector3 _targetPoint)
	{
		targetPoint = _targetPoint;
		base.Init(_unitCode, _isA, _level);
	}

	//检测是否初始化完成
	protected override void Start() {
		if (isReady)
		{
			return;
		}
		base.Start();
		// An uninitialised unit disables itself and skips the rest of setup.
		if(!isInited){
			enabled = false;
			return;
		}else{
			enabled = true;
		}

        UnitDirection _orientation = BattleManager.Inst.GetAssultDirection(isA);
        ResetFaceDir(_orientation);
        ResetMoveDir(_orientation);
        UnitManager2D.Instance.RegisterInUnitPool(this);

		moveComponent = GetComponent<MC_Aircraft>();
		if (moveComponent == null)
		{
			moveComponent = gameObject.AddComponent<MC_Aircraft>();
		}

        moveComponent.StartMove(targetPoint, curMoveDirection, this, 400);

        UnitManager2D.Instance.DispatchUnitStartedEnd(this);
		CalcWatchTime();
        
		isReady = true;
    }

	private void CalcWatchTime()
	{
		watchTime = EtceteraValue.watcherTime;
		// Level 1 keeps the base watcherTime; level 3 adds 2.
		watchTime += (level - 1) * PER_LEV;
	}

	private void OnSteeringComplete()
	{
		GameObject watchPoint = ObjectPoolManager.createPooled(Resources.Load ("Prefab/Others/PointRevealer") as GameObject, _transform.position, Quaternion.identity);
		PointRevealer _watchPoint = watchPoint.GetComponent<PointRevealer>();
		_watchPoint.StartWork(watchTime, new Vector2(400, 600));
	}


	//重置移动方向
	public override void ResetMoveDir(UnitDirection _moveDir) 
	{
		base.ResetMoveDir(_moveDir);
		if(curMoveDirection == _moveDir) { return; }
		switch(_moveDir) 
		{
		case UnitDirection.NONE:
			MyDebug.Debug.LogError("Do not set init move direction ! You need not do this any more!" );
			break;
		default:
			curMoveDirection = _moveDir;
			// Moving against the side's assault direction marks the unit as retreating.
			isRetreating =  (BattleManager.Inst.GetAssultDirection(isA) == curMoveDirection) ? false : true;
			break;
		}
		
	}

	public override void StartDie()
	{
		PreEnterDie();
		UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);
		if (atkRecord.attackerCode != null)		//在地面上爆炸
		{
			ExplosionManager.instance.MakeExpEffect(ExplosionType.BZB, _transform.position, _transform.rotation, 1f);
		}
		EndDie();
	}

	public override void DieProgress()
	{
	}

	public override void EndDie()
	{
		PreExitDie();
	}
}
