/*
 * The way a battle is played.
 */
public enum GameMode
{
    FightForFlag
}
