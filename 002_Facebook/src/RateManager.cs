/*
 * Asks the player to rate the game, and opens the store page if they agree.
 */
public class RateManager
{
    private static RateManager _inst = null;
    public static RateManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new RateManager();
            }
            return _inst;
        }
    }

    public void RateApp()
    {
        LanguageManager lm = MonoSingleton<LanguageManager>.inst;
        Singleton<AlertFor>.inst.AlertForTwoButton(lm.GetText("RATE"), lm.GetText("RateMsg"), "LATER", "RATE", null,
            Singleton<AppStoreManager>.inst.OpenAppStroe);
    }
}
