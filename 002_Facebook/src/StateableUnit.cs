/*
 * Per-unit state machine: Update runs the current state's Progress hook each frame. Start methods
 * move the unit through EnterNewState, which calls the old state's End hook, records the new
 * state, optional target and entry time, and reports the change to the network when isOA. Die is
 * terminal: once it is entered no other state can be entered, and EndDie destroys the unit.
 * Overrides of the Start hooks must call base, or the state never changes.
 */
using UnityEngine;
using System.Collections;

public class StateableUnit : BasicUnit
{
    /// <summary>
    /// Time.time at the last state entry. Soldiers gate Fire on fixedAPT seconds having passed
    /// since this time.
    /// </summary>
    protected float lastEnterStateTime;

    public float LastEnterStateTime
    {
        get { return lastEnterStateTime; }
    }
    
    public override void Regression()
    {
        base.Regression();
        // Resetting the time to zero means the first state entered afterwards stamps a fresh time.
        lastEnterStateTime = 0.0f;
    }

    protected override void Update()
    {
        // Base update runs before the state hook each frame.
        base.Update();

        switch (curState)
        {
            case UnitState.Idle:
                IdleProgress();
                break;
            case UnitState.Move:
                MoveProgress();
                break;
            case UnitState.Attack:
                AttackProgress();
                break;
            case UnitState.Die:
                DieProgress();
                break;
            default:
                break;
        }
    }

    protected void PreEnterIdle()
    {
        // Returning to idle clears any retreat flag.
        isRetreating = false;
        EnterNewState(UnitState.Idle);
    }

    protected void PreEnterMove()
    {
        EnterNewState(UnitState.Move);
    }

    protected void PreEnterAttack(BasicUnit _tar)
    {
        EnterNewState(UnitState.Attack,DataUtil.Hash("target",_tar));
    }

    protected void PreEnterDie()
    {
        // The destroy message is sent to the network before the state changes, and entering Die
        // sends no state message of its own.
        if (isOA)
        {
            NetworkManager_F.Instance.SendUnitDestroy(this, destroyType);
        }

        // Healing is ended before the unit dies.
        OutHeal();
        EnterNewState(UnitState.Die);
        // The unit is removed from the unit manager and the destroy event is dispatched only after
        // the state is Die.
        UnitManager2D.Instance.RemoveUnit(this);
        UnitManager2D.Instance.DispatchUnitDestroy(this);
    }

    protected void PreExitDie()
    {
        InternalDestroy();
    }

    public virtual void StartIdle()
    {
        PreEnterIdle();
    }

    public virtual void IdleProgress()
    {

    }

    public virtual void EndIdle()
    {

    }

    public virtual void StartMove()
    {
        PreEnterMove();
    }

    public virtual void MoveProgress()
    {

    }

    public virtual void EndMove()
    {

    }

    public virtual void StartAttack(BasicUnit _tar)
    {
        PreEnterAttack(_tar);
    }

    public virtual void AttackProgress()
    {

    }

    public virtual void EndAttack()
    {
        
    }
    
    public virtual void StartDie()
    {
        PreEnterDie();
    }

    public virtual void DieProgress()
    {

    }
    
    public virtual void EndDie()
    {
        PreExitDie();
    }

    protected void EnterNewState(UnitState _newState, Hashtable _args = null)
    {
        // Die cannot be left, so any later state request is ignored.
        if (curState == UnitState.Die)
            return;
        // ExitCurrentState must run before curState changes, because it reads curState to choose
        // the End hook.
        ExitCurrentState(_newState);

        curState = _newState;

        // Only a target key replaces the target, so entering Idle or Move keeps the previous one.
        if (_args != null && _args.Contains("target"))
        {
            target = (BasicUnit)_args["target"];
        }
        // The entry time is stamped even when re-entering the same state. For example, a second
        // StartAttack on a new target restarts the fixedAPT wait.
        lastEnterStateTime = Time.time;

        if (isOA)
            SendEnterStateToRemote();
    }

    protected void ExitCurrentState(UnitState _newState)
    {
        // Re-entering the same state calls no End hook and leaves preState unchanged.
        if (curState == _newState)
            return;
        preState = curState;
        switch (curState)
        {
            case UnitState.Idle:
                EndIdle();
                break;
            case UnitState.Attack:
                EndAttack();
                break;
            case UnitState.Move:
                EndMove();
                break;
            // Die has no End hook here; EndDie is called directly instead.
            default:
                break;
        }
    }

    void SendEnterStateToRemote()
    {
        switch (curState)
        {
            case UnitState.Idle:
                NetworkManager_F.Instance.SendUnitState_StartIdle(this);
                break;
            case UnitState.Move:
                NetworkManager_F.Instance.SendUnitState_StartMove(this);
                break;
            case UnitState.Attack:
                NetworkManager_F.Instance.SendUnitState_StartAttack(this, target);
                break;
            // Die is not sent here, because PreEnterDie reports it with SendUnitDestroy.
            default:
                break;
        }
    }
}
