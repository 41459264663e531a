/*
 * The result of an online battle as sent to the other player (as its number).
 */
public enum OnlineFightResult
{
    Win,
    Lose,
    Planish,
    Surrender
}
