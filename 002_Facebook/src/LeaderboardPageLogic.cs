/*
 * Turns the leaderboard lists held by LeaderboardManager into row models for an NGUI-bound page
 * and builds that page's data context. Awake wraps the two table models in a RootLeaderboard and
 * gives it to the view, and Start, which Unity runs after Awake, sets the first tab and the social
 * display values. While the component is enabled, the "UpdateLeaderboard" and
 * "UpdateLeaderboardFriend" messages rebuild the top-player and friend tables from scratch, style
 * each row, highlight the local player and then notify NGUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPageLogic : MonoBehaviour
{
  public NguiRootContext View;
  
  public RootLeaderboard root;
  
  public TopPlayersModel topPlayers = new TopPlayersModel();
  
  public FriendPlayersModel friendPlayers = new FriendPlayersModel();

  public Color myColor = new Color(1f,1f,1f,1f);

  public Color otherColor = new Color(1f,1f,1f,1f);

  /// <summary>
  /// Rank colors for ranks 1, 2 and 3 in the top-player table only; other top ranks, relate rows
  /// and friend rows use plain white instead.
  /// </summary>
  public Color firstColor = new Color(1f,1f,1f,1f);

  public Color secondColor = new Color(1f,1f,1f,1f);

  public Color thirdColor = new Color(1f,1f,1f,1f);

  void Awake()
  {
    if (View == null)
    {
      View = GetComponent<NguiRootContext>();
    }
    
    if (View == null)
    {
      MyDebug.Debug.LogError("View is null");
      return;
    }
    
    root = new RootLeaderboard(topPlayers, friendPlayers);
    root.Player = Player.Instance;
    View.SetContext(root);
  }
  
  void OnEnable()
  {
    // Added here and removed in OnDisable with the same delegates, so the tables are only rebuilt
    // while the page is enabled.
    Messenger.AddListener("UpdateLeaderboard", UpdateLeaderboard);
    Messenger.AddListener("UpdateLeaderboardFriend", UpdateLeaderboardFriend);
  }
  
  void OnDisable()
  {
    Messenger.RemoveListener("UpdateLeaderboard", UpdateLeaderboard);
    Messenger.RemoveListener("UpdateLeaderboardFriend", UpdateLeaderboardFriend);
  }
  
  void UpdateLeaderboard()
  {
    // Stays true unless the local player is found among the top players; only then is the relate
    // section appended below the top list.
    bool relateTable = true;
    topPlayers.TopPlayersTable.Clear();
    foreach (LeaderboardItem topPlayersItems in LeaderboardManager.inst.topPlayers)
    {
      LeaderboardItemModel item = new LeaderboardItemModel();
      item.Rank = topPlayersItems.rank;

      if (item.Rank == 1)
      {
        item.RankColor = firstColor;
        item.RankEffect = UILabel.Effect.Shadow;
        item.RankStyle = FontStyle.BoldAndItalic;
      }
      else if (item.Rank == 2)
      {
        item.RankColor = secondColor;
        item.RankEffect = UILabel.Effect.Shadow;
        item.RankStyle = FontStyle.BoldAndItalic;
      }
      else if (item.Rank == 3)
      {
        item.RankColor = thirdColor;
        item.RankEffect = UILabel.Effect.Shadow;
        item.RankStyle = FontStyle.BoldAndItalic;
      }
      else
      {
        item.RankColor = Color.white;
        item.RankEffect = UILabel.Effect.Outline;
        item.RankStyle = FontStyle.Bold;
      }
      item.UserAlias = topPlayersItems.userAlias;
      item.Level = topPlayersItems.level;
      item.RankCredit = topPlayersItems.rankCredit;
      item.Visible = true;
      // Rows alternate by their position in the source list: even positions get the tint with
      // alpha 40/255 and odd positions the same tint fully transparent, so positions 0 and 2 are
      // shaded and 1 is not.
      item.BackgroundColor = 
        LeaderboardManager.inst.topPlayers.IndexOf(topPlayersItems) % 2 == 0
        ? new Color(169f/255f,129f/255f,0f,40f/255f)
        : new Color(169f/255f,129f/255f,0f,0f);

      // The local player is matched on both the id string and the country, so an equal id with a
      // different country still counts as another player.
      if (topPlayersItems.id == Player.Instance.FiguresId.ToString() 
        && topPlayersItems.country == Player.Instance.CountryID)
      {
        relateTable = false;
        item.AliasColor = myColor;
      }
      else
      {
        item.AliasColor = otherColor;
      }
      
      topPlayers.TopPlayersTable.Add(item);
    }
    
    if (relateTable == true)
    {
      // An invisible row placed between the top list and the relate rows that follow it.
      var empty = new LeaderboardItemModel();
      empty.Visible = false;
      topPlayers.TopPlayersTable.Add(empty);
      
      foreach (LeaderboardItem relateItems in LeaderboardManager.inst.relatePlayers)
      {
        LeaderboardItemModel item = new LeaderboardItemModel();
        item.Rank = relateItems.rank;
          item.RankColor = Color.white;
          item.RankEffect = UILabel.Effect.Outline;
          item.RankStyle = FontStyle.Bold;
        item.UserAlias = relateItems.userAlias;
        item.Level = relateItems.level;
        item.RankCredit = relateItems.rankCredit;
        item.Visible = true;
        item.BackgroundColor = 
          LeaderboardManager.inst.relatePlayers.IndexOf(relateItems) % 2 == 0
          ? new Color(169f/255f,129f/255f,0f,40f/255f)
          : new Color(169f/255f,129f/255f,0f,0f);

        if (relateItems.id == Player.Instance.FiguresId.ToString() 
          && relateItems.country == Player.Instance.CountryID)
        {
          item.AliasColor = myColor;
        }
        else
        {
          item.AliasColor = otherColor;
        }
      
        topPlayers.TopPlayersTable.Add(item);
      }
    }
    
    NGUITools.MarkParentAsChanged(gameObject);
  }
  
  void UpdateLeaderboardFriend()
  {
    // Counts how many friends so far share each rank, so tied friends get consecutive display
    // ranks: ranks 5, 5, 7 in that order give counts 1, 2, 1 and display ranks 5, 6, 7.
    var buf = new Dictionary<int, int>();
    friendPlayers.FriendPlayersTable.Clear();
    foreach (LeaderboardItem friendPlayersItems in LeaderboardManager.inst.friendPlayers)
    {
      if (buf.ContainsKey(friendPlayersItems.rank))
      {
          buf[friendPlayersItems.rank] = buf[friendPlayersItems.rank] + 1;
      }
      else
      {
        buf.Add(friendPlayersItems.rank, 1);
      }
      
      LeaderboardItemModel item = new LeaderboardItemModel();
      item.Rank = friendPlayersItems.rank + buf[friendPlayersItems.rank] - 1;
      item.RankColor = Color.white;
      item.RankEffect = UILabel.Effect.Outline;
      item.RankStyle = FontStyle.Bold;
      item.UserAlias = friendPlayersItems.userAlias;
      item.Level = friendPlayersItems.level;
      item.RankCredit = friendPlayersItems.rankCredit;
      item.Visible = true;
      if (friendPlayersItems.id == Player.Instance.FiguresId.ToString()
        && friendPlayersItems.country == Player.Instance.CountryID)
      {
        item.AliasColor = myColor;
      }
      else
      {
        item.AliasColor = otherColor;
      }

      item.BackgroundColor = 
        LeaderboardManager.inst.friendPlayers.IndexOf(friendPlayersItems) % 2 == 0
        ? new Color(169f/255f,129f/255f,0f,40f/255f)
        : new Color(169f/255f,129f/255f,0f,0f);

      friendPlayers.FriendPlayersTable.Add(item);
    }
    NGUITools.MarkParentAsChanged(gameObject);
  }

  void Start()
  {
    // Opens on the top-player tab (0; RootLeaderboard.OnClickFriends switches to 1) and sets the
    // social hint text and sprite name.
    root.ShowSocialSpriteName = true;
    root.CurrentLeaderboard = 0;
    root.SocialHint = LanguageManager.inst.GetText("LeaderboardHint", "Google Plus");
    root.SocialSpriteName = "GooglePlay";

	// Clearing FacebookId when no Facebook session exists makes RootLeaderboard.Connected false,
	// so its Facebook button starts a login rather than a logout.
	if (!FB.IsLoggedIn)
	{
		Player.Instance.FacebookId = string.Empty;
	}
  }
}
