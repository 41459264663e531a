/*
 * Small records about the player kept on the device: how many times the rename page was opened.
 */
public class PlayerEtcetera
{
    private const string CHANGE_NAME_TIMES = "ChangeNameTimes";

    private static PlayerEtcetera _inst = null;
    public static PlayerEtcetera Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new PlayerEtcetera();
            }
            return _inst;
        }
    }

    public void RecordChangeName()
    {
        int times = int.Parse(PersistentDataHelper.GetValue(CHANGE_NAME_TIMES, "0"));
        PersistentDataHelper.SetValueAndSave(CHANGE_NAME_TIMES, (times + 1).ToString());
    }
}
