/*
 * Remembers the unit code of the last attacker that hit a unit, so its death can be credited (sent
 * with the destroy message). Record(null) forgets it.
 */
public class AttackerRecord
{
    public string attackerCode;

    public void Record(string _attackerCode)
    {
        attackerCode = _attackerCode;
    }
}
