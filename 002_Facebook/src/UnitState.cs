/*
 * The states of a unit. RUN is another name of Move; Stand and InFormation (standing with its
 * group) of Idle.
 */
public enum UnitState
{
    Idle,
    Move,
    Attack,
    Die,
    RUN = Move,
    Stand = Idle,
    InFormation = Idle
}
