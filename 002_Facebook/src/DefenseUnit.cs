using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base class for stationary defense units. It sets a unit up once in Start, filters incoming
/// damage, finds the nearest enemy it faces within scan range, and numbers fire coroutines so that
/// only the newest salvo keeps running. Subclasses override _Fire to do the actual shooting and
/// call Fire, TarOutAtkRangeWhenAtk and the search helpers from their state methods.
/// </summary>
public class DefenseUnit : GeneralUnit {
    protected int fireCoroutineID = 0;

    public override void Regression() {
        base.Regression();
        fireCoroutineID = 0;
    }
    /// <summary>
    /// The target point is accepted but not used.
    /// </summary>
    public override void Init(string _unitCode, bool _isA, int _level, Vector3 _targetPoint) {
        base.Init(_unitCode, _isA, _level);
    }

    /// <summary>
    /// Setup runs only once, guarded by isReady. A unit that is not yet inited is disabled and
    /// skips registration, and isReady stays false. Units flagged isONA are kept out of the search
    /// queue.
    /// </summary>
    protected override void Start() {
        // 第一次执行Unit类脚本的Start
        if (isReady) {
            return;
        } else {
            base.Start();
        }

        Vector3 tmpPos = DataUtil.GetSuitablePos(_transform.position);
        _transform.position = tmpPos;
        curPosition = tmpPos;

        if (!isInited) {
            this.enabled = false;
        } else {
            enabled = true;
            UnitDirection faceDir = BattleManager.Inst.GetAssultDirection(isA);
            ResetFaceDir(faceDir);
            UnitManager2D.Instance.RegisterInUnitPool(this);
            if (!isONA) {
                UnitManager2D.Instance.RegisterInSearchQueue(this);
            }
            UnitManager2D.Instance.DispatchUnitStartedEnd(this);
            isReady = true;
        }
    }
    public override void InPowerUp(float _powerUpValue) {
    }
    public override void OutPowerUp() {
    }

    /// <summary>
    /// Attacks from air units do no damage to defense units, so the check is also repeated in the
    /// overload this method forwards to.
    /// </summary>
    public override void BeAttack(AttackerInfo2D _attacker) {
        //防御单位和建筑不受空军伤害
        if (_attacker.attacker.Category == ArmyCategory.AIRFORCE) {
            return;
        }

        BeAttack(_attacker, 1);
    }

    public override void BeAttack(AttackerInfo2D _attacker, float _mul) {
        //防御单位和建筑不受空军伤害
        if (_attacker.attacker.Category == ArmyCategory.AIRFORCE) {
            return;
        }

        base.BeAttack(_attacker, _mul);
    }

    /// <summary>
    /// Firing waits until fixedAPT seconds have passed since the unit entered its state.
    /// Incrementing the ID makes any older _Fire loop see a mismatch and stop.
    /// </summary>
    protected virtual void Fire(BasicUnit _target) {
        if (Time.time - lastEnterStateTime < fixedAPT) {
            return;
        }
        lastAttackTime = Time.time;
        ++fireCoroutineID;
        StartCoroutine(_Fire(fireCoroutineID));
    }

    protected virtual IEnumerator _Fire(int _fireCoroutineID) {
        yield return null;
    }

    /// <summary>
    /// Falls back to idle when no new target is found. isONA units keep their current state.
    /// </summary>
    protected virtual void TarOutAtkRangeWhenAtk() {
        if (isONA) {
            return;
        }
        SearchTarget();
        if (target != null) {
            StartAttack(target);
        } else {
            StartIdle();
        }
    }

    protected virtual void TarDestroyWhenAtk() {
        TarOutAtkRangeWhenAtk();
    }

    /// <summary>
    /// 是否需要搜索目标
    /// </summary>
    public override bool IsNeedSearch() {
        // Dead units never search. Living ones search only when they have no target and the search
        // interval has passed.
        if (Health < float.Epsilon) {
            return false;
        }
        if ((Time.time - lastSearchTime > EtceteraValue.unitSearchInterval) && target == null) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// 目标是否在攻击范围内（会自动刷新检查时间）
    /// </summary>
    public override bool IsTargetInAttackRange(BasicUnit _targetUnit) {
        // The confirm time is refreshed before the null check, so even a null query delays the
        // next range check. Height (z) is ignored, and units the bunker does not face are out of
        // range.
        lastConfirmTargetTime = Time.time;
        if (_targetUnit == null) {
            return false;
        }
        if (!IsFacedPoint(_targetUnit.transform.position)) {
            return false;
        }
        Vector3 myselfPos = _transform.position;
        float sqrCheckScanRange = this.CalcSqrtScanRange();//已考虑特殊加成
        Vector3 tarOffset = _targetUnit.transform.position - myselfPos;
        tarOffset.z = 0f;
        if (tarOffset.sqrMagnitude > sqrCheckScanRange) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// When the leader is retreating, this returns null without clearing the current target.
    /// Distance is measured from the leader if there is one. Because only a strictly larger
    /// distance is skipped, a later unit at the same distance replaces an earlier one.
    /// </summary>
    public override BasicUnit SearchTarget() {
        lastSearchTime = Time.time;
        BasicUnit retTarget = null;
        if (leaderUnit != null && leaderUnit.IsRetreating) {
            return null;
        }
        float sqrCheckScanRange = this.CalcSqrtScanRange();
        Vector3 myselfPos = (leaderTrans == null) ? _transform.position : leaderTrans.position;
        float minRange = float.MaxValue;
        List<BasicUnit> sourceList1 = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        for (int i = 0; i < sourceList1.Count; ++i) {
            BasicUnit unit = sourceList1[i];
            if (unit == null || unit.Health < float.Epsilon || unit.Category == ArmyCategory.AIRFORCE) {
                continue;
            }
            if (!IsFacedPoint(unit.transform.position)) {
                continue;
            }
            Vector3 relativePos = unit.transform.position - myselfPos;
            relativePos.z = 0;
            float sqrDistance = relativePos.sqrMagnitude;
            if (sqrDistance > sqrCheckScanRange || sqrDistance > minRange) {
                continue;
            }
            minRange = sqrDistance;
            retTarget = unit;
        }
        target = retTarget;
        lastConfirmTargetTime = Time.time;
        return retTarget;
    }

    /// <summary>
    /// 扫描范围内的敌方数量
    /// </summary>
    public override int NearEnemyCnt() {
        // Unlike the search, this count ignores facing. Only enemies strictly inside the squared
        // scan range count, and air units never do.
        if (Health < float.Epsilon) {
            return 0;
        }
        int cnt = 0;
        List<BasicUnit> sourceList1 = isA ? UnitManager2D.Instance.UnitListB : UnitManager2D.Instance.UnitListA;
        float sqrCheckScanRange = this.CalcSqrtScanRange();
        Vector3 myselfPos = (leaderTrans == null) ? _transform.position : leaderTrans.position;
        for (int i = 0; i < sourceList1.Count; ++i) {
            BasicUnit unit = sourceList1[i];
            if (unit == null || unit.Health < float.Epsilon || unit.Category == ArmyCategory.AIRFORCE) {
                continue;
            }
            Vector3 relativePos = unit.transform.position - myselfPos;
            relativePos.z = 0;
            float sqrDistance = relativePos.sqrMagnitude;
            if (sqrDistance < sqrCheckScanRange) {
                cnt += 1;
            }
        }
        return cnt;
    }
}
