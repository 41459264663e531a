/*
 * The EvtMask name of a game state bit flag (see GameState): the fight is going on.
 */
public static class EvtMask
{
    public const int GOING = GameState.State_Fighting;
}
