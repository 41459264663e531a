/*
 * Drives one infantry unit through its state machine. Start registers it with the unit pool, the
 * search queue and the path component once initialization has finished. The Start/Progress/End
 * hooks for idle, move, attack and die pass each change on to the injected animation controller.
 * Idle and move both switch to attack as soon as a target is set, unless isONA is true; isONA
 * units also stay out of the search queue and out of the group's move and attack lists. Death
 * plays a sound, then either ends at once or waits for the death animation.
 */
using UnityEngine;
using System.Linq;
using Debug = MyDebug.Debug;


public class General_Soldier_2D : GroundMovableUnit {


    // 各种动画接口注入
    public SoldierAnimationController animController;

    public override void Regression()
    {
        base.Regression();
        animController.Regression();
    }
    protected override void Start()
    {
        // isReady turns repeated calls into no-ops. It is set only at the very end, so a call that
        // stops because isInited is false leaves it false, and a later call runs the whole setup
        // again.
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

        // The unit starts facing and moving in its side's assault direction, so a direction change
        // made here also leaves isRetreating false.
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
    }

    public override void SetSpeedRate()
    {
        // 检查速度百分比
        float speedRate = speed / normalSpeed;
        animController.ResetRunAnimSpeed(speedRate);
    }
    public override void ResetMoveDir(UnitDirection _moveDir)
    {
        // 考虑步兵不存在兵团对象整体移动的情况,
        // 移动方向朝向就是兵团朝向, 在这里简单处理
        base.ResetMoveDir(_moveDir);
        // For soldiers, facing always follows the move direction. It is set before the early
        // return, so it happens even when the move direction is unchanged.
        ResetFaceDir(_moveDir);

        if (curMoveDirection == _moveDir)
            return;

        if (_moveDir == UnitDirection.DEFAULT)
        {
            Debug.LogError("Do not set init move direction ! You need not do this any more!");
            return;
        }
        
        curMoveDirection = _moveDir;

        // 判断步兵是否在后退
        isRetreating = !(BattleManager.Inst.GetAssultDirection(isA) == curMoveDirection);
    }

    
    public override void ResetFaceDir(UnitDirection _faceDir)
    {
        base.ResetFaceDir(_faceDir);
    }
    // Idle

    public override void StartIdle()
    {
        PreEnterIdle();
        // 方向归零
		ResetDefaultMoveDir();
        animController.CrossFadeToStand();
    }

    public override void IdleProgress()
    {
        // 若是ONA, 则不进行索敌.
        if (isONA)
            return;

        // A target found while idle moves the unit straight into the attack state.
        if (target != null)
        {
            StartAttack(target);
        }
    }

    public override void EndIdle()
    {

    }

    // Move

    /// <summary>
    /// 开始移动接口
    /// </summary>
    public override void StartMove()
    {

        PreEnterMove();
        // 检查速度百分比
        SetSpeedRate();
        // 播放移动动画片段
        animController.CrossFadeToRun();

        if (null != moveComponent)
        {
            moveComponent.StartMove();
        }

        // 若个体所在兵团可以战斗,那么把个体加入战斗队列
        if (!isONA)
        {
            GroupManager.Instance.GroupStartMove(this);
        }
    }

    public override void MoveProgress()
    {
        if (isONA)
            return;

        if (target != null)
        {
            StartAttack(target);
        }
    }

    public override void EndMove()
    {
        if (null != moveComponent)
        {
            moveComponent.StopMove();
        }
    }

    public override void StartAttack(BasicUnit _tar)
    {
        PreEnterAttack(_tar);

        // 方向归零
		ResetDefaultMoveDir();
        // 播放攻击动画片段
        animController.ReadyToAttack();

        // 若个体所在兵团可以战斗,那么把个体加入战斗队列
        if (!isONA)
        {
            GroupManager.Instance.GroupStartAttack(this);
        }
    }

    public override void AttackProgress()
    {
        base.AttackProgress();
    }

    public override void EndAttack()
    {
        target = null;
    }

    public override void StartDie()
    {
        PreEnterDie();
        
        if (null != moveComponent)
        {
            moveComponent.ClearPath();
        }

        // Integer Random.Range excludes the upper bound, so the clip is soldierDie0, soldierDie1
        // or soldierDie2.
        int soundIndex = Random.Range(0, 3);

        string sound = "soldierDie" + soundIndex;

        UnitsAudioHelper.PlayClip(sound, curPosition);

        // 如果被攻击者特定单位处决, 播放爆破动画, 没有的就直接扣掉, 省事!
        if( EtceteraValue.powerKiller.Contains(atkRecord.attackerCode) )
        {
            // 这个音效比较nb, 只用于瞬杀
            UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.expl);

            // Fragments are spawned only when the unit is on screen within a 300 margin; in both
            // cases death ends immediately.
            if( ScreenInformation.BattlefieldScreen.IsPointVisable( _transform.position, 300f) )
            {
                FragmentManager.instance.BreakFragment(unitCode, curPosition, Quaternion.identity);
            }

            EndDie();
        }
        else
        {
            // On screen, EndDie waits for the number of seconds returned by DestroyAnim so the
            // death animation can play; off screen it runs at once.
            if (ScreenInformation.BattlefieldScreen.IsPointVisable(_transform.position, 200))
            {
                Invoke("EndDie", animController.DestroyAnim());
            }
            else
            {
                EndDie();
            }
        }
    }

    public override void EndDie()
    {
        PreExitDie();

        //设置到Idle姿势
        animController.CrossFadeToStand();
    }

    public override void PlayModelAnim(bool isPlay, bool relax)
    {
        animController.SetAutomatically(false);
        if( isPlay )
        {
            if( relax )
            {
                animController.Relax();
            }
            else
            {
                animController.CrossFadeToStand();
            }
        }
        else
        {
            animController.StopAllAnim();
        }
    }
}
