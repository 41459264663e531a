/*
 * How one unit code comes onto the field as a squad: the unit codes of its members, how many there
 * are, and the vertical distance between them.
 */
public class GroupDataInfo
{
    public string[] members;
    public int number;
    public int separateDis;
}
