/*
 * How a unit left the battle; its number is sent to the other player. DIE is another name of
 * Killed.
 */
public enum DestroyType
{
    Killed,
    Retired,
    DIE = Killed
}
