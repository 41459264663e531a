/*
 * The category of a unit: soldiers, armor, airforce or the boss; None stands for all of them. The
 * first four index per-category tables.
 */
public enum ArmyCategory
{
    SOLDIERS,
    ARMOR,
    AIRFORCE,
    BOSS,
    None
}
