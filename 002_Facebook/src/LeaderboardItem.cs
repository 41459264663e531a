/*
 * One player's row on a leaderboard as the server lists it: id, name, level, rank credit, country
 * and place.
 */
public class LeaderboardItem
{
    public string id;
    public string userAlias;
    public int level;
    public int rankCredit;
    public string country;
    public int rank;
}
