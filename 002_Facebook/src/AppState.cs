/*
 * The AppState name of a game state bit flag (see GameState): the main menu.
 */
public static class AppState
{
    public const int MainPage = 64;
}
