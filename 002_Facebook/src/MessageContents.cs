/*
 * The messages the in-game message box shows.
 */
public enum MessageContents
{
    WaitForOpponent,
    OpponentDisconnected
}
