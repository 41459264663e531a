/*
 * Holds the leaderboard page's bindable state and its button handlers: which tab is shown, the
 * social sprite and hint, and a Facebook toggle that either starts a login or logs out, reporting
 * the result to the server through the "BindingFacebook" RPC.
 */
using EZData;
using UnityEngine;

public class RootLeaderboard : Context
{
  /// <summary>
  /// Each private Property backs a public pair below; writing through the plain property calls
  /// SetValue, so bound widgets see the change.
  /// </summary>
  Property<int> _privateCurrentLeaderboardProperty = new Property<int>();
 
  Property<string> _privateSocialSpriteNameProperty = new Property<string>();
  
  Property<bool> _privateShowSocialSpriteNameProperty = new Property<bool>();
  
  Property<string> _privateSocialHintProperty = new Property<string>();
  
  public RootLeaderboard(TopPlayersModel topPlayers, FriendPlayersModel friendPlayers)
  {
    TopPlayers = topPlayers;
    FriendPlayers = friendPlayers;
  }
  
  public TopPlayersModel TopPlayers { get; set; }
  
  public FriendPlayersModel FriendPlayers { get; set; }
  
  public Player Player { get; set; }
  
  public Property<int> CurrentLeaderboardProperty
  {
    get { return _privateCurrentLeaderboardProperty; }
  }
  
  public int CurrentLeaderboard
  {
    get
    {
      return CurrentLeaderboardProperty.GetValue();
    }
    set
    {
      CurrentLeaderboardProperty.SetValue(value);
    }
  }
  
  /// <summary>
  /// True only when Player.FacebookId is non-empty; Player must be assigned first, as
  /// LeaderboardPageLogic.Awake does.
  /// </summary>
  public bool Connected
  {
    get
    {
      return !string.IsNullOrEmpty(Player.FacebookId);
    }
  }
  
  public void OnClickFacebook()
  {
		if (!Connected)
		{
			FBConnect.inst.CallLogin(LoginCallback);
		}
		else if (Connected)
		{
			FBConnect.inst.CallLogout();
			// Sends an empty id here, where a successful LoginCallback sends FB.UserId.
			MonoSingleton<UserWWWService>.inst.RPC("BindingFacebook", string.Empty);
		}
  }
  
  void LoginCallback(FBResult result)
  {
		// Checked in order: an error wins over the login state, and only a logged-in result
		// without an error reaches the RPC.
		if (result.Error != null) 
		{
			MyDebug.Debug.LogError("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn) 
		{
			MyDebug.Debug.Log("Login cancelled by Player");
		}
		else 
		{
			MyDebug.Debug.Log("Login was successful!");
			MyDebug.Debug.Log(string.Format("UserId : {0}, ExpireAt : {1}", FB.UserId, FB.AccessTokenExpiresAt));
			
			MonoSingleton<UserWWWService>.inst.RPC("BindingFacebook", FB.UserId);
		}
  }
  
  public Property<string> SocialSpriteNameProperty
  {
    get { return _privateSocialSpriteNameProperty; }
  }
  
  public string SocialSpriteName
  {
    get
    {
      return SocialSpriteNameProperty.GetValue();
    }
    set
    {
      SocialSpriteNameProperty.SetValue(value);
    }
  }
  
  public Property<bool> ShowSocialSpriteNameProperty
  {
    get { return _privateShowSocialSpriteNameProperty; }
  }
  
  public bool ShowSocialSpriteName
  {
    get
    {
      return ShowSocialSpriteNameProperty.GetValue();
    }
    set
    {
      ShowSocialSpriteNameProperty.SetValue(value);
    }
  }
  
  public Property<string> SocialHintProperty
  {
    get { return _privateSocialHintProperty; }
  }
  
  public string SocialHint
  {
    get
    {
      return SocialHintProperty.GetValue();
    }
    set
    {
      SocialHintProperty.SetValue(value);
    }
  }
  
  /// <summary>
  /// 0 selects the top-player tab and 1 the friends tab.
  /// </summary>
  public void OnClickTopPlayers()
  {
    CurrentLeaderboard = 0;
  }
  
  public void OnClickFriends()
  {
    CurrentLeaderboard = 1;
  }
}
