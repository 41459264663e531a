/*
 * How a unit moves around an obstacle.
 */
public enum MoveState
{
    Normal,
    RightAvoid,
    LeftBack
}
