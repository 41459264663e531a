/*
 * Base for aircraft units that fly toward a target point and then fire. Init stores the point
 * before base initialisation. Start sets facing and move direction from the side's assault
 * direction, registers the unit and starts an MC_Aircraft toward the point. When OnArrivedTarPoint
 * runs, it starts the subclass's _Fire coroutine. Dying plays no die animation: it plays the
 * explosion sound, shows a blast only when an attacker is recorded, and exits at once.
 */
using System.Collections;
using MyDebug;
using UnityEngine;

//通用飞机单位
public class GeneralAircraft : GeneralUnit
{
    /// <summary>
    /// Incremented on each OnArrivedTarPoint and passed to _Fire as that burst's id.
    /// </summary>
    protected int fireCoroutineID;
    protected Vector3 targetPoint;          // 预期目标飞行点
    protected bool isFireOpen;
    protected MC_Aircraft moveComponent;
    protected GameObject modelObj;

    public GameObject FirePos;

    // 能够参加射击的判定距离
    protected virtual int GetARRIVE_DIS() { return 800; }

    //设置回收对象到对象池（在IDLE状态下回收）
    public override void Regression()
    {
        base.Regression();
        fireCoroutineID = 0;
        targetPoint = Vector3.zero;
        isFireOpen = false;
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

        if (FirePos != null)
        {
            FirePos.SetActive(true);
        }
    }

    //检测是否初始化完成
    protected override void Start()
    {
        // Looked up on every Start, before the early return, so modelObj is already set when
        // EquipMoveComponent runs; subclasses such as V2 rely on it there.
        modelObj = transform.Find("Sprite").gameObject;
        if (isReady)
        {
            return;
        }
        base.Start();
        if (!isInited)
        {
            // An uninitialised unit disables itself, so its Update stops running and setup is
            // skipped.
            enabled = false;
            return;
        }
        else
        {
            enabled = true;
        }
        UnitDirection _orientation = BattleManager.Inst.GetAssultDirection(isA);
        ResetFaceDir(_orientation);
        ResetMoveDir(_orientation);
        UnitManager2D.Instance.RegisterInUnitPool(this);
        EquipMoveComponent();
        UnitManager2D.Instance.DispatchUnitStartedEnd(this);

        this.isReady = true;
    }

    protected virtual void EquipMoveComponent()
    {
        moveComponent = GetComponent<MC_Aircraft>();
        if (moveComponent == null)
        {
            moveComponent = gameObject.AddComponent<MC_Aircraft>();
        }
        // GetARRIVE_DIS is the arrival distance passed to the move component; subclasses shorten
        // it to 300 or 400.
        moveComponent.StartMove(targetPoint, curMoveDirection, this, GetARRIVE_DIS());
    }

    //重置移动方向
    public override void ResetMoveDir(UnitDirection _moveDir)
    {
        base.ResetMoveDir(_moveDir);
        if (curMoveDirection == _moveDir)
        {
            return;
        }
        switch (_moveDir)
        {
            case UnitDirection.NONE:
                MyDebug.Debug.LogError("Do not set init move direction ! You need not do this any more!");
                break;
            default:
                curMoveDirection = _moveDir;
                // Moving in any direction other than the side's assault direction counts as
                // retreating.
                isRetreating = (BattleManager.Inst.GetAssultDirection(isA) == curMoveDirection) ? false : true;
                break;
        }

    }

    protected void OnArrivedTarPoint()
    {
        isFireOpen = true;
        ++fireCoroutineID;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected virtual IEnumerator _Fire(int _fireCoroutineID)
    {
        yield return null;
    }

    public override void StartDie()
    {
        PreEnterDie();
        UnitsAudioHelper.PlayClip(unitCode, _transform.position, SoundType.expl);
        if (atkRecord.attackerCode != null) //在地面上爆炸
        {
            ExplosionManager.instance.MakeExpEffect(ExplosionType.BZB, _transform.position, _transform.rotation, 1);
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
