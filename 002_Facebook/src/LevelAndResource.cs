//等级 和 资源上限
public class LevelAndResource
{
    /// <summary>
    /// Level starts at 1; the rate and capacity fields start at 0.
    /// </summary>
    public int level = 1;
    public int secondPerGold;
    public int secondPerIron;
    public int capacityOfGold;
    public int capacityOfIron;
}
