/*
 * Plain data holder for one player's name, id and retrieval timestamp, with a readable ToString.
 */
using System;

public class GPGPlayer
{
    public String playerName;
    public String playerId;
    public long   retrievedTimestamp;

    public override string ToString()
    {
        return string.Format("playerId : {0}, playerName : {1}, retrievedTimestamp : {2}", playerId, playerName, retrievedTimestamp);
    }
}
