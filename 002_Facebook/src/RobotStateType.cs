/*
 * The tactical states of the PvP robot's groups.
 */
public enum RobotStateType
{
    grab,
    denfense,
    retreat,
    strikeBack,
    assult
}
