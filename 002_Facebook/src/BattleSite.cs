/*
 * The side of the battlefield a player fights from. Left is 0 and Right 1; LEFT and MINE are
 * other names of Left (the local player's usual side).
 */
public enum BattleSite
{
    Left,
    Right,
    LEFT = Left,
    MINE = Left
}

/*
 * The upper-case name of the battle sides used by the army builder (kept in this file: a file
 * BATTLESITE.cs would clash with BattleSite.cs where file names ignore case).
 */
public static class BATTLESITE
{
    public const BattleSite LEFT = BattleSite.Left;
}
