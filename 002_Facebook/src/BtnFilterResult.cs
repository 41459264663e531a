/*
 * What a button message filter decides: let the message through, or stop it.
 */
public enum BtnFilterResult
{
    Pass,
    Intercept
}
