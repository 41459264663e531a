// Stands in for Prime31's Game Center data types named by GlobalStateKeeper's callbacks.
public class GameCenterPlayer
{
    public string playerId;
}

public class GameCenterAchievement
{
}
