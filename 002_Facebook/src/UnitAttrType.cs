/*
 * The unit attributes that upgrades raise; the upgrade table names them as attributes.
 */
public enum UnitAttrType
{
    Damage,
    Hp,
    AtkRng,
    DmgRng,
    MovSpd,
    FixSpd,
    MdcSpd,
    Avoid,
    Cri
}
