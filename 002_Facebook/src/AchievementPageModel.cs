/*
 * Page model that owns the collection of achievement row models, which the page logic fills and
 * reuses. Its click handler calls GPGSAndroid.ShowAchievement and then asks AchievementManager to
 * unlock achievements.
 */
using EZData;
using MyDebug;
public class AchievementPageModel : Context
{
    private readonly EZData.Collection<AchievementItemModel> _privateAchievementTable = new EZData.Collection<AchievementItemModel>(false);
    ///<summary>
    ///The AchievementTable.
    ///</summary>
    public EZData.Collection<AchievementItemModel> AchievementTable
    {
        get
        {
            return _privateAchievementTable;
        }
    }

    public void OnAchievementClick()
    {
        Debug.Log("OnAchievementClick");
        GPGSAndroid.ShowAchievement();
        MonoSingleton<AchievementManager>.inst.UnlockAchievements();
    }
}
