/*
 * Builds the leaderboard lists the UI reads from server RPC results, keying each player by country
 * + id. GetLeaderboard sends an RPC whose response comes back through RPCClient into
 * UpdateLeaderboard. That method ranks the top players, keeps 50, and picks a window of up to 5
 * players around the local player. GetLeaderboardFriend gathers friend ids from Google Play Games
 * and Facebook and sends an RPC for each source. Those responses reach UpdateLeaderboardFriend,
 * which reads ranks from topUserIdAndRank, so friend ranks depend on UpdateLeaderboard having run
 * first.
 */
using System;
using System.Collections.Generic;
using LanExt.MiniJSON;
using UnityEngine;

public class LeaderboardManager : MonoSingleton<LeaderboardManager>
{
    public List<LeaderboardItem> topPlayers = new List<LeaderboardItem>(50);
    public List<LeaderboardItem> relatePlayers = new List<LeaderboardItem>(5);
    public List<LeaderboardItem> friendPlayers = new List<LeaderboardItem>(20);

    int topLength = 50;
    int relateLength = 5;
    /// <summary>
    /// Maps country + id to a rank. UpdateLeaderboard clears and refills it, and the friend flow
    /// reads it.
    /// </summary>
    Dictionary<string, int> topUserIdAndRank = new Dictionary<string, int>();
    /// <summary>
    /// Dedupes friends across calls; neither this list nor friendPlayers is cleared anywhere in
    /// this class, so friends accumulate over calls.
    /// </summary>
    List<string> friendsIds = new List<string>();


    public void GetLeaderboard()
    {
        MonoSingleton<UserWWWService>.inst.RPC("GetLeaderboard");
    }


    public void GetLeaderboardFriend()
    {
        GetFriendIdsSocial();
    }


    public void UpdateLeaderboard(object result)
    {
        topUserIdAndRank.Clear();

        var dic = result as Dictionary<string, object>;
        // The server's rank for the local player, used as the base when unranked neighbours are
        // given ranks further down.
        int rank = int.Parse(dic["rank"].ToString());
        var tops = dic["topPlayers"] as List<object>;
        var relates = dic["relatePlayers"] as List<object>;

        topPlayers.Clear();
        foreach (var player1 in tops)
        {
            var temp = player1 as Dictionary<string, object>;
            LeaderboardItem item = new LeaderboardItem();
            item.id = temp["id"].ToString();
            item.userAlias = temp["userAlias"].ToString();
            item.level = Util.GetPlayerLevel(int.Parse(temp["exp"].ToString()));
            item.rankCredit = int.Parse(temp["rankCredit"].ToString());
            item.country = temp["country"].ToString();
            topPlayers.Add(item);
        }

        // Sorted by CompareRankCredit (rank credit, then level on ties); ranks 1..n then follow
        // the sorted order.
        Util.BubbleSort(topPlayers, CompareRankCredit);
        for (int i = 0; i < topPlayers.Count; i++)
        {
            var item = topPlayers[i];
            item.rank = i + 1;
            topPlayers[i] = item;
            // Ranks are recorded before trimming, so players beyond the first 50 still get one;
            // Dictionary.Add throws if a country + id pair appears twice.
            topUserIdAndRank.Add(item.country + item.id, item.rank);
        }

        if (topPlayers.Count > topLength)
        {
            topPlayers.RemoveRange(topLength, topPlayers.Count - topLength);
        }


        List<LeaderboardItem> ses = new List<LeaderboardItem>();
        foreach (var player1 in relates)
        {
            var temp = player1 as Dictionary<string, object>;
            LeaderboardItem item = new LeaderboardItem();
            item.id = temp["id"].ToString();
            item.userAlias = temp["userAlias"].ToString();
            item.level = Util.GetPlayerLevel(int.Parse(temp["exp"].ToString()));
            item.rankCredit = int.Parse(temp["rankCredit"].ToString());
            item.country = temp["country"].ToString();

            // int.MaxValue marks a related player who is absent from the top list and has no known
            // rank.
            if (topUserIdAndRank.ContainsKey(item.country + item.id))
                item.rank = topUserIdAndRank[item.country + item.id];
            else
                item.rank = int.MaxValue;

            ses.Add(item);
        }

        // CompareRankCredit2 compares rank first, so all int.MaxValue entries tie and fall back to
        // credit and level.
        Util.BubbleSort(ses, CompareRankCredit2);
        int index = 0;
        for (; index < ses.Count; index++)
        {
            if (ses[index].id == Player.Instance.FiguresId.ToString() && ses[index].country == Player.Instance.CountryID)
              break;
        }
        // If the local player is not among the related players, the window is left empty and
        // listeners are still notified.
        if (index >= ses.Count)
        {
            relatePlayers.Clear();
            Messenger.Broadcast("UpdateLeaderboard");
            return;
        }
        var my = ses[index];
        var credit = ses[index].rankCredit;
        var mayRank = ses[index].rank;
        relatePlayers.Clear();
        // The window spans index-2 to index+2, clamped to the list; e.g. index 1 with 10 entries
        // gives i = 0..3, which is 4 players.
        for (int i = (index - relateLength / 2 >= 0 ? index - relateLength / 2 : 0);
             i >= 0 && i < ses.Count && i <= (index + relateLength / 2);
             i++)
        {
            relatePlayers.Add(ses[i]);
        }

        int myIndex = relatePlayers.IndexOf(my);

        MyDebug.Debug.Log(myIndex);
        MyDebug.Debug.Log(mayRank);

        int mYIndex = -1;
        // The local player has no rank from the top list, so neighbour ranks are derived from the
        // server rank and an anchor index.
        if (mayRank == int.MaxValue)
        {
            MyDebug.Debug.Log(index - 1);
            // If the preceding player has a real rank, the local player's own position is the
            // anchor; otherwise the anchor is the first window entry with the same credit, or 0.
            if (index - 1 < ses.Count && index - 1 >= 0 && ses[index - 1].rank != int.MaxValue)
            {
                mYIndex = myIndex;
            }
            else
            {
                mYIndex = 0;
                for (int i = 0; i < relatePlayers.Count; i++)
                {
                    if (relatePlayers[i].rankCredit == credit)
                    {
                        mYIndex = i;
                        break;
                    }
                }
            }

        }
        else
        {
            // A rank taken from the top list replaces the server-sent rank as the base.
            rank = mayRank;
            mYIndex = myIndex;
        }
        for (int i = 0; i < relatePlayers.Count; i++)
        {
            if (relatePlayers[i].rank == int.MaxValue)
            {
                var temp = relatePlayers[i];
                // Unknown ranks are offset from the anchor: with rank 120 and mYIndex 2, entry 0
                // gets 118 and entry 4 gets 122.
                temp.rank = rank - (mYIndex - i);
                relatePlayers[i] = temp;
            }
            // The derived ranks are written back so UpdateLeaderboardFriend can reuse them.
            topUserIdAndRank[relatePlayers[i].country + relatePlayers[i].id] = relatePlayers[i].rank;
        }
        Messenger.Broadcast("UpdateLeaderboard");
    }

    /// <summary>
    /// Returns true when l1 has fewer credits, or equal credits and a lower level.
    /// </summary>
    public bool CompareRankCredit(LeaderboardItem l1, LeaderboardItem l2)
    {
        if (l1.rankCredit < l2.rankCredit)
            return true;
        if (l1.rankCredit == l2.rankCredit)
        {
            if (l1.level < l2.level)
                return true;
            else
                return false;
        }
        return false;
    }

    /// <summary>
    /// Returns true when l1 has the larger rank number; on equal ranks it defers to
    /// CompareRankCredit.
    /// </summary>
    public bool CompareRankCredit2(LeaderboardItem l1, LeaderboardItem l2)
    {
        
        
        if (l1.rank > l2.rank)
            return true;
        if (l1.rank == l2.rank)
        {
            return CompareRankCredit(l1, l2);
        }
        
        return false;
    }

    public void UpdateLeaderboardFriend(object result)
    {
        var dic = result as Dictionary<string, object>;
        var friends = dic["friendPlayers"] as List<object>;
        foreach (var friend in friends)
        {
            var temp = friend as Dictionary<string, object>;
            LeaderboardItem item = new LeaderboardItem();
            // The server's rank; it is replaced below when topUserIdAndRank knows this player.
            item.rank = int.Parse(temp["rank"].ToString());
            item.id = temp["id"].ToString();
            item.userAlias = temp["userAlias"].ToString();
            item.level = Util.GetPlayerLevel(int.Parse(temp["exp"].ToString()));
            item.rankCredit = int.Parse(temp["rankCredit"].ToString());
            item.country = temp["country"].ToString();
            if (!friendsIds.Contains(item.country + item.id))
            {
                friendsIds.Add(item.country + item.id);
                if (topUserIdAndRank.ContainsKey(item.country + item.id))
                    item.rank = topUserIdAndRank[item.country + item.id];
                friendPlayers.Add(item);
            }
        }
        // Adds the local player from relatePlayers when not already listed; GetMyItem's empty
        // fallback fails the id check, so nothing is added then.
        if (!friendsIds.Contains(Player.Instance.CountryID + Player.Instance.FiguresId))
        {
            var myItem = GetMyItem();
            if (myItem.id == Player.Instance.FiguresId.ToString())
            {
                friendsIds.Add(Player.Instance.CountryID + Player.Instance.FiguresId);
                friendPlayers.Add(myItem);
            }
        }
        Util.BubbleSort(friendPlayers,CompareRankCredit);
        Messenger.Broadcast("UpdateLeaderboardFriend");
    }

    LeaderboardItem GetMyItem()
    {
        foreach (var p in relatePlayers)
        {
            if (p.id == Player.Instance.FiguresId.ToString() && p.country == Player.Instance.CountryID)
                return p;
        }
        return new LeaderboardItem();
    }

    void GetFriendIdsSocial()
    {
        // When not signed in, this call only starts sign-in and loads no Google Play Games
        // friends; a later call is needed.
        if (GPGSAndroid.IsSigndIn())
        {
            // Handlers are added per call, and both handlers remove both subscriptions.
            GPGSManager.PlayersLoadedSucceededEvent += PlayersLoadedSucceededEvent;
            GPGSManager.PlayersLoadedFailedEvent += PlayersLoadedFailedEvent;
            GPGSAndroid.LoadInvitablePlayers();
        }
        else
        {
            GPGSAndroid.SignIn();
        }
        MyDebug.Debug.Log("GetFriendIdsSocial : "+FB.IsLoggedIn);
        // Facebook is queried independently, so one call can send two friend RPCs.
        if (FB.IsLoggedIn)
        {
            FB.API("me?fields=friends.fields(id,name)", Facebook.HttpMethod.GET, Callback);
        }
    }

    void PlayersLoadedSucceededEvent(List<GPGPlayer> players)
    {

        var playerIds = new List<string>();
        GPGSManager.PlayersLoadedSucceededEvent -= PlayersLoadedSucceededEvent;
        GPGSManager.PlayersLoadedFailedEvent -= PlayersLoadedFailedEvent;

        foreach (var player in players)
        {
            // Player ids are sent as their Util.Md5 values.
            playerIds.Add(Util.Md5(player.playerId));
        }


        // No RPC is sent for an empty friend list.
        if (playerIds.Count > 0)
        {
            MonoSingleton<UserWWWService>.inst.RPC("GetLeaderboardFriend", playerIds);
        }
    }

    void PlayersLoadedFailedEvent(string error)
    {
        GPGSManager.PlayersLoadedSucceededEvent -= PlayersLoadedSucceededEvent;
        GPGSManager.PlayersLoadedFailedEvent -= PlayersLoadedFailedEvent;
    }

    void Callback(FBResult result)
    {
        // A Facebook error is ignored and nothing is sent.
        if (String.IsNullOrEmpty(result.Error))
        {
            var ids = new List<string>();
            var dic = Json.Deserialize(result.Text) as Dictionary<string, object>;
            // Expects the shape {"friends":{"data":[{"id":...}]}}.
            if (dic != null && dic.ContainsKey("friends"))
            {
                var friendsDic = dic["friends"] as Dictionary<string, object>;
                var data = friendsDic["data"] as List<object>;
                foreach (var o in data)
                {
                    var info = o as Dictionary<string, object>;
                    if (info != null)
                        ids.Add(info["id"].ToString());
                }
            }
            if (ids.Count > 0)
            {
                MonoSingleton<UserWWWService>.inst.RPC("GetLeaderboardFriendFacebook", ids);
            }

        }
    }






    public override void Release()
    {
    }

}
