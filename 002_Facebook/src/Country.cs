/*
 * The country a player fights for. The number is what the server stores; NONE is another name of
 * None.
 */
public enum Country
{
    None,
    USSR,
    DE,
    NONE = None
}
