/*
 * Robot commander settings for one commander level (table RobotCmdData): seconds between normal
 * waves, seconds between support calls, units per wave, the level of its units and the chance in
 * percent that its units step aside from a player's air strike.
 */
public class RCBasicData
{
    public int time;
    public int supportTime;
    public int amount;
    public int unitLevel;
    public int avoidSupportProb;
}
