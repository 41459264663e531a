/*
 * Implements a tank that fires bursts at nearby enemies and owns a looping engine AudioSource.
 * Start follows the same ready and registration sequence as the infantry unit, then builds the
 * audio source. Fire checks the attack interval, bumps fireCoroutineID and starts _Fire, which
 * shoots initAttr.bulletNum bullets spaced by initAttr.bulletInterval. A burst stops when the unit
 * leaves the attack state, the target is gone, or a newer burst starts. GetRandomTarget picks the
 * burst target: either the current target or a random enemy in front of the tank within an
 * extended scan range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = MyDebug.Debug;
using System;

public class General_Tank_2D : GroundMovableUnit
{
    public ParticleSystem gunTrail;

    public AudioSource audioSource;
    protected Transform audioListenerTransform;
    protected float maxVolume;

    protected bool firstShoot;
    protected BasicUnit attackTarget;


    protected override void Start()
    {
        if (isReady)
            return;

        base.Start();

        EquipMoveComponent();

        if (!isInited)
        {
            enabled = false;
            return;
        }
        enabled = true;

        UnitDirection assultDirection = BattleManager.Inst.GetAssultDirection(isA);
        ResetFaceDir(assultDirection);
        ResetMoveDir(assultDirection);

        // 加到兵团对象池里
        UnitManager2D.Instance.RegisterInUnitPool(this);

        // 加到索敌队列里
        if (!isONA)
        {
            UnitManager2D.Instance.RegisterInSearchQueue(this);
        }

        // 激活寻路组件
        moveComponent.Activate(this, isShowPath);

        // 通知所有物体战斗开始
        UnitManager2D.Instance.DispatchUnitStartedEnd(this);
        ManagerFirePos();

        isReady = true;

        // This runs only when initialization succeeded. SimpleTank's sound methods rely on the
        // audioSource and audioListenerTransform created here.
        InitAudioSource();
    }

    public override void ResetMoveDir(UnitDirection _moveDir)
    {
        base.ResetMoveDir(_moveDir);

        if (curMoveDirection == _moveDir)
        {
            return;
        }

        if (_moveDir == UnitDirection.DEFAULT)
        {
            Debug.LogError("Do not set init move direction ! You need not do this any more!");
            return;
        }
        curMoveDirection = _moveDir;

        // 判断坦克是否在后退
        isRetreating = !(BattleManager.Inst.GetAssultDirection(isA) == curMoveDirection);
    }

    protected override void Fire(BasicUnit _target)
    {
        // No burst starts until fixedAPT seconds have passed since the unit entered its current
        // state.
        if (Time.time - lastEnterStateTime < fixedAPT)
        {
            return;
        }
        
        // 播放攻击动画 	
        _anim.Stop("stand");

        lastAttackTime = Time.time;
        // Raising the ID makes any burst still running from an earlier Fire stop at its next shot,
        // because _Fire compares its own ID with this field.
        fireCoroutineID++;

        // This is set before the coroutine starts. The synchronous first part of _Fire sees it, so
        // GetRandomTarget returns the current target.
        firstShoot = true;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        BasicUnit target = GetRandomTarget();

        firstShoot = false;
        // The critical roll is made once per burst, so every bullet in that burst shares it.
        attackerInfo.isCRI = IsCRI();
		// 发射子弹
        for (int i = 0; i < initAttr.bulletNum; i++)
        {
            // With bulletNum 3 and bulletInterval 0.2, shots go out at 0, 0.2 and 0.4 s, unless
            // the state, the burst ID or the target changes in between.
            if (curState != UnitState.Attack || fireCoroutineID != _fireCoroutineID || target == null)
                break;
            Vector3 expPoint = target.transform.position;
            expPoint = DataUtil.GetSuitablePos(expPoint);
			if (null != myFirePos)
			{
	            BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(expPoint), attackerInfo, target, i);
	            GunFire();
			}
            // Rewinding before Play restarts the fire clip on every shot, even if the previous
            // shot's clip is still playing.
            _anim["fire"].time = 0;
            _anim.Play("fire");

            // 播放发射音效
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);

            // 发射子弹时间间隔
            yield return new WaitForSeconds(initAttr.bulletInterval);
        }
    }
	
    protected virtual void GunFire()
    {
        // Smoke and muzzle flash are skipped when the muzzle is off screen beyond a 50 margin;
        // _Fire still sends the bullet.
        if (!ScreenInformation.BattlefieldScreen.IsPointVisable(myFirePos.position, 50f))
        {
            return;
        }
        
        ExplosionManager.instance.TankFireSmoke(myFirePos.position, isA);

        PackedSprite spr = ExplosionManager.instance.MakeExpEffect(ExplosionType.TANKFIRE,
                myFirePos.position - new Vector3(0f, 0f, 3), Quaternion.identity, 1);
        // Units on the right side get the flash turned 180 degrees about Y.
        if (spr != null && BattleManager.Inst.GetBattleSite(isA) == BattleSite.Right)
        {
            spr.transform.Rotate(0, 180, 0);
        }
    }

    /// <summary>
    /// Gets the random target.
    /// 取最近的敌方阵营几个, 最后拿到随机目标进行攻击
    /// </summary>
    /// <returns>The random target.</returns>
    protected virtual BasicUnit GetRandomTarget()
    {
        // While firstShoot is set, the unit's current target is returned without scanning.
        if (firstShoot)
        {
            attackTarget = target;
            return target;
        }

        float extra = GetAddAttackRange();

        BasicUnit res = null;
        List<BasicUnit> resList = new List<BasicUnit>();

        // The scan range plus extra, squared. With the default extra of 100, 300 becomes 400².
        float range = Mathf.Pow(Mathf.Sqrt(CalcSqrtScanRange()) + extra, 2);
        Vector3 pos = _transform.position;

        // Candidates come from the opposite side's list: side B units for an A unit, side A units
        // otherwise.
        List<BasicUnit> units = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        for (int i = 0; i < units.Count; i++)
        {
            BasicUnit moveObj = units[i];
            
            if (moveObj == null || moveObj.Health < float.Epsilon)
                continue;

            if (!IsFacedPoint(moveObj.transform.position))
                continue;

            Vector3 moveObjVec = moveObj.transform.position - pos;
            // Distance is measured in the XY plane only, so z depth does not affect range.
            moveObjVec.z = 0;

            float sqrDist = moveObjVec.sqrMagnitude;
        
            if (sqrDist <= range)
            {
                resList.Add(moveObj);
            }
        }

        if (resList.Count == 0)
        {
            attackTarget = null;
            return null;
        }

        // Every candidate has an equal chance. attackTarget always mirrors the returned value,
        // including null.
        int randomIndex = UnityEngine.Random.Range(0, resList.Count);

        res = resList[randomIndex];
        attackTarget = res;
        return res;
    }

    /// <summary>
    /// 获取增加的攻击范围
    /// </summary>
    /// <returns></returns>
    protected virtual float GetAddAttackRange()
    {
		return 100;
    }

    public override void PlayModelAnim(bool isPlay, bool relax)
    {
		// relax is ignored here: playing always returns to the stand clip and stops everything
		// else.
		_anim.playAutomatically = false;
        if(isPlay){
			_anim.Play("stand", PlayMode.StopAll);
		}else{
			_anim.Stop();
		}
    }

    protected void InitAudioSource()
    {
        // This needs an object tagged MainCamera; its transform is the listener position that
        // SimpleTank uses for distance-based volume.
        audioListenerTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = true;
        audioSource.maxDistance = 5000;

        audioSource.clip = UnitsAudioHelper.GetAudioClip("TankMove");
        maxVolume = UnitsAudioHelper.GetAudioVolume("TankMove");
    }
}
