/*
 * The explosion and fire effects the battle can show.
 */
public enum ExplosionType
{
    BZA,
    BZB,
    BZD,
    BZE,
    BZSUPERGUN,
    BZSUPERBOMB,
    BZLITTLEBOMB,
    Z1FIRE,
    TANKFIRE,
    GUNFIRE,
    FSA,
    BLOOD,
    SANDBAG
}
