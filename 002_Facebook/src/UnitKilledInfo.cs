/*
 * Kill count of one unit code in a battle: how many died, and the level of the latest one.
 */
public class UnitKilledInfo
{
    public string unitCode;
    public int unitLevel;
    public int killedNum;

    public UnitKilledInfo(string _unitCode, int _unitLevel)
    {
        unitCode = _unitCode;
        unitLevel = _unitLevel;
        // Made on the first kill of this code.
        killedNum = 1;
    }
}
