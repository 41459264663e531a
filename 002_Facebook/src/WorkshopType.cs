/*
 * The buildings of the base. The name is stored in the local record of an upgrade.
 */
public enum WorkshopType
{
    None,
    Headquarter,
    Armor,
    Airforce,
    Unknown
}
