/*
 * The size of a unit's health bar.
 */
public enum HealbarSize
{
    S,
    M
}
