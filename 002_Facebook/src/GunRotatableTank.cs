/*
 * Extends SimpleTank with a minimum attack distance for ranged fire, burst firing, and clip-driven
 * gun poses. SearchTarget and IsTargetInAttackRange skip enemies nearer than minAttackRange unless
 * damageDist is small. Every clip change goes through AnimationPlay or AnimationCrossFade, which
 * set animState. StartIdle, StartMove and StartAttack then use animState and the "ready" clip's
 * current time to run that clip forward or in reverse before standing, running or firing.
 * MoveProgress moves a moving tank to attack once it has a target, or to idle when enemies come
 * within scan range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GunRotatableTank : SimpleTank
{
    /// <summary>
    /// Follows the last clip started through the two helpers; "ready" counts as ready or
    /// readyReverse according to its speed.
    /// </summary>
    protected AnimState animState;
    /// <summary>
    /// A plain distance, squared before any comparison; Regression restores 500.
    /// </summary>
    public float minAttackRange = 500f;
    /// <summary>
    /// Limits MoveProgress to one NearEnemyCnt scan every 0.5 s.
    /// </summary>
    private float lastFindNearEnemyTimeInMove;

    public override void Regression()
    {
        base.Regression();
        minAttackRange = 500f;
        lastFindNearEnemyTimeInMove = 0f;
    }

    /// <summary>
    /// Differs from the base search only in the minimum range: a candidate must be farther than
    /// minAttackRange unless damageDist is under 0.1. With 500 the squared bound is 250000, so an
    /// enemy 300 away (90000) is skipped at damageDist 2 but taken at damageDist 0.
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
        float _minAttackRange = minAttackRange * minAttackRange;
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
                if (sqrtDist > _minAttackRange || initAttr.damageDist < 0.1f)//Khoảng cách có thể attack
                {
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
        }
        target = _target;
        lastConfirmTargetTime = Time.time;
        return _target;
    }

    /// <summary>
    /// Matches GroundMovableUnit's count and ignores both facing and minAttackRange, so enemies too
    /// close to shoot still hold a moving tank in idle.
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

    /// <summary>
    /// Rejects targets beyond scan range, and targets inside the squared minimum range when
    /// damageDist is over 0.1. A distance equal to the minimum passes.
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
        if (!IsFacedPoint(_targetUnit.transform.position))
        {
            return false;
        }
        float _scanRange = CalcSqrtScanRange();
        float _minAttackRange = minAttackRange * minAttackRange;
        Vector3 pos = _transform.position;
        if (leaderTrans != null)
        {
            pos = leaderTrans.position;
        }
        Vector3 tarOffset = _targetUnit.transform.position - pos;
        tarOffset.z = 0f;
        float dist = tarOffset.sqrMagnitude;
        // Unlike SearchTarget, this passes at damageDist exactly 0.1, and measures from the leader.
        if (dist > _scanRange || ((dist < _minAttackRange) && (initAttr.damageDist > 0.1f)))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The critical roll happens once per burst and applies to every bullet in it. Each shot
    /// requires the burst id to still be current, a target and the Attack state, so a newer burst
    /// or a state change ends it early. A bullet spawns only with a fire point, and the sound plays
    /// only on the first shot. With 3 bullets at 0.2 s, shots land at 0, 0.2 and 0.4 s.
    /// </summary>
    protected override IEnumerator _Fire(int _fireCoroutineID)
    {
        attackerInfo.isCRI = IsCRI();
        bool isPlayedAudio = false;
        for (int i = 0; i < initAttr.bulletNum; i++)
        {
            if (fireCoroutineID == _fireCoroutineID && target != null && curState == UnitState.Attack)
            {
                Vector3 tarPoint = target.transform.position;
                tarPoint = DataUtil.GetSuitablePos(tarPoint);
                if (myFirePos != null)
                {
                    BulletMgr2D.instance.SparkBullet(DataUtil.GetVisableZ(myFirePos.position), DataUtil.GetVisableZ(tarPoint), attackerInfo, target, i);
                }
                _anim["fire"].time = 0f;
                AnimationPlay("fire");
                if (!isPlayedAudio)
                {
                    isPlayedAudio = true;
                    UnitsAudioHelper.PlayClip(unitCode, curPosition, SoundType.fire);
                }
                yield return new WaitForSeconds(initAttr.bulletInterval);
            }
            else
            {
                break;
            }
        }
    }

    /// <summary>
    /// Stopping all coroutines ends any running burst. From fire or ready, the "ready" clip is
    /// played in reverse from its current point; at speed -1 it reaches 0 after that many seconds,
    /// so StartIdle_delay waits exactly that long. For example, at time 0.4 it waits 0.4 s.
    /// </summary>
    public override void StartIdle()
    {
        base.StopAllCoroutines();
        PreEnterIdle();
        ResetDefaultMoveDir();
        if (animState == AnimState.fire || animState == AnimState.ready)
        {
            _anim["ready"].time = GetCurReadyAnimTime();
            _anim["ready"].speed = -1f;
            AnimationPlay("ready");
            StartCoroutine(StartIdle_delay(_anim["ready"].time));
        }
        else
        {
            _anim["stand"].wrapMode = WrapMode.Loop;
            AnimationCrossFade("stand");
        }
    }

    /// <summary>
    /// Switches to "stand" only if nothing is playing or the reverse is still the last clip, so a
    /// move or attack started during the wait is not overridden.
    /// </summary>
    protected IEnumerator StartIdle_delay(float time)
    {
        yield return new WaitForSeconds(time);
        if (!_anim.isPlaying || animState == AnimState.readyReverse)
        {
            _anim["stand"].wrapMode = WrapMode.Loop;
            AnimationCrossFade("stand");
        }
    }

    /// <summary>
    /// The reverse "ready" play is followed by a cross-fade to "run", so animState ends as run.
    /// </summary>
    public override void StartMove()
    {
        StartMoveSound();
        PreEnterMove();
        _anim["ready"].time = GetCurReadyAnimTime();
        _anim["ready"].speed = -1f;
        AnimationPlay("ready");
        if (_anim.IsPlaying("stand"))
        {
            _anim.Stop("stand");
        }
        AnimationCrossFade("run");
        if (moveComponent != null)
        {
            moveComponent.StartMove();
        }
    }

    /// <summary>
    /// A target found while moving turns straight into an attack. Otherwise, when not retreating,
    /// any enemy within scan range stops the tank into idle.
    /// </summary>
    public override void MoveProgress()
    {
        SetMoveVolume();
        if (isONA)
        {
            return;
        }
        if (target != null)
        {
            StartAttack(target);
        }
        else if (!IsRetreating && Time.time - lastFindNearEnemyTimeInMove > 0.5f)
        {
            lastFindNearEnemyTimeInMove = Time.time;
            int nearNum = NearEnemyCnt();
            if (nearNum > 0)
            {
                StartIdle();
            }
        }
    }

    /// <summary>
    /// Ranged tanks, or any tank facing an air target, run "ready" forward: from its end if it was
    /// already advanced, else from 0. Others run it in reverse from its current time, clamped to
    /// the clip length.
    /// </summary>
    public override void StartAttack(BasicUnit _tar)
    {
        PreEnterAttack(_tar);
        if (_anim.IsPlaying("run"))
        {
            _anim.Stop("run");
        }
        if (_anim.IsPlaying("stand"))
        {
            _anim.Stop("stand");
        }
        if (initAttr.damageDist > 0.1f || target.Category == ArmyCategory.AIRFORCE)
        {
            _anim["ready"].time = _anim["ready"].time > 0f ? _anim["ready"].length : 0f;
            _anim["ready"].speed = 1f;
            AnimationPlay("ready");
        }
        else
        {
            _anim["ready"].time = _anim["ready"].time < _anim["ready"].length ? _anim["ready"].time : _anim["ready"].length;
            _anim["ready"].speed = -1f;
            AnimationPlay("ready");
        }
        _anim["fire"].wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Gives the reverse start point: the full length while firing, the clamped current time while
    /// "ready" plays, the full length when nothing plays but the previous state was Attack, and 0
    /// otherwise.
    /// </summary>
    protected virtual float GetCurReadyAnimTime()
    {
        float rst = 0f;
        if (_anim.isPlaying)
        {
            if (_anim.IsPlaying("fire"))
            {
                rst = _anim["ready"].length;
            }
            else if (_anim.IsPlaying("ready"))
            {
                rst = _anim["ready"].time < _anim["ready"].length ? _anim["ready"].time : _anim["ready"].length;
            }
        }
        else if (PreState == UnitState.Attack)
        {
            rst = _anim["ready"].length;
        }
        return rst;
    }

    /// <summary>
    /// "ready" counts as forward only at a speed of exactly 1. Names not listed leave animState
    /// unchanged.
    /// </summary>
    protected void AnimationPlay(string clipName)
    {
        _anim.Play(clipName);
        switch (clipName)
        {
            case "fire":
                animState = AnimState.fire;
                break;
            case "ready":
                if (_anim["ready"].speed == 1f)
                {
                    animState = AnimState.ready;
                }
                else
                {
                    animState = AnimState.readyReverse;
                }
                break;
            case "run":
                animState = AnimState.run;
                break;
            case "stand":
                animState = AnimState.stand;
                break;
        }
    }

    protected void AnimationCrossFade(string clipName)
    {
        _anim.CrossFade(clipName);
        switch (clipName)
        {
            case "fire":
                animState = AnimState.fire;
                break;
            case "ready":
                if (_anim["ready"].speed == 1f)
                {
                    animState = AnimState.ready;
                }
                else
                {
                    animState = AnimState.readyReverse;
                }
                break;
            case "run":
                animState = AnimState.run;
                break;
            case "stand":
                animState = AnimState.stand;
                break;
        }
    }
}
