/*
 * The styles of the PvP robot.
 */
public enum RobotType
{
    normal,
    attack,
    defense
}
