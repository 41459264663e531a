/*
 * The GlobalGameState name of a game state bit flag (see GameState): the endless battle mode.
 */
public static class GlobalGameState
{
    public const int StartBattleEndless = 67108864;
}
