/*
 * The result of a battle for the local player. Tie is another name of Planish (a draw).
 */
public enum FightResult
{
    Win,
    Lose,
    Planish,
    Tie = Planish
}
