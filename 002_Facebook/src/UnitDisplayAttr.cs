/*
 * The unit attributes the unit dialogs can show.
 */
public enum UnitDisplayAttr
{
    Dmg,
    DmgArea,
    Pupo,
    Atk,
    MdcSpd,
    AtkRng,
    AttSty,
    Hp,
    FixSpd,
    MdcRng,
    FixRng,
    Cost,
    MovSpd,
    MineCnt,
    Cri,
    Avoid
}
