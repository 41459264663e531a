// Stands in for the Java class com.google.android.gms.games.Player (the signed-in player object the
// GPGS plugin hands back).
namespace com.google.android.gms.games
{
    public class Player
    {
        private readonly string playerId;
        private readonly string displayName;
        private readonly long retrievedTimestamp;

        public Player(string playerId, string displayName, long retrievedTimestamp)
        {
            this.playerId = playerId;
            this.displayName = displayName;
            this.retrievedTimestamp = retrievedTimestamp;
        }

        public string getPlayerId()
        {
            return playerId;
        }

        public string getDisplayName()
        {
            return displayName;
        }

        public long getRetrievedTimestamp()
        {
            return retrievedTimestamp;
        }
    }
}
