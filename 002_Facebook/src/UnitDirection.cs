/*
 * The direction a unit faces or moves. LEFT is -1 and RIGHT 1 (steps are scaled by it); DEFAULT
 * means the side's attack direction.
 */
public enum UnitDirection
{
    LEFT = -1,
    DEFAULT = 0,
    RIGHT = 1,
    NONE = 2,
    INIT = 3
}
