/*
 * The pause handshake of an online battle; its number is sent to the other player.
 */
public enum WaitState
{
    None,
    Wait,
    BeWait,
    Cancel,
    BeCancel
}
