/*
 * Root binding context that exposes the achievement page model and the player as settable
 * properties for the page view.
 */
using EZData;
public class RootAchievement : Context
{
    public RootAchievement(AchievementPageModel achievement,Player player)
    {
       Achievement = achievement;
       Player = player;
    }

    public AchievementPageModel Achievement
    {
        get;
        set;
    }

    public Player Player
    {
        get;
        set;
    }


}
