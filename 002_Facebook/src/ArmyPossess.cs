/*
 * Whether the player possesses a unit type (open) or not yet (closed).
 */
public enum ArmyPossess
{
    Open,
    Close
}
