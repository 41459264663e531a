/*
 * Holds the handlers for server replies: UserWWWService.OnWWWSuccess looks up a public method here
 * by the reply's "method" name through reflection and passes it the "params" object. Method names
 * are therefore part of the protocol, and renaming one stops its dispatch. Most handlers update
 * Player or a manager and then broadcast a Messenger event for the UI.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LanExt.MiniJSON;
using MyDebug;
using Debug = MyDebug.Debug;

public class RPCClient
{
    public RPCClient()
    {
    }

    public void UpdateProfile(object result)
    {
        var dic= result as Dictionary<string, object>;
        // The reply dictionary is copied into a Hashtable for Player's import.
        Player.Instance.ImportUserInfoFromHashtable(new Hashtable(dic));
        Messenger.Broadcast("ProfileUpdated");
    }

    /// <summary>
    /// error is a list whose first element is a numeric code string and whose second is a message;
    /// any running tutorial is quit before an alert is shown.
    /// </summary>
    public void ProcessError(object error)
    {
        if (TutorialMgr.Inst.IsWork)
        {
            TutorialMgr.Inst.Quit();
        }
        var dic = error as List<object>;
        var result = dic[0].ToString();
        Debug.Log(string.Format("{0},{1}",dic[0],dic[1]));
        switch (result)
        {
                
            case "-32000":
                Singleton<AlertFor>.inst.AlertForQuit("INFO", result, "Quit");
                break;
            case "-32098":
            case "-32099":
                Singleton<AlertFor>.inst.AlertForUpgrade("UpdateRequired", result, "GetItNow");
                break;
            // Clears the bundle registry, Unity's cache and the stored update list, so the next
            // start downloads everything again through AssetBundleManager.Init.
            case "-32097":
                AssetBundleUtils.Clear();
                Caching.CleanCache();
                PersistentDataHelper.DeleteUpdateList();
                Singleton<AlertFor>.inst.AlertForRestart("ERROR", "Client and server are out of sync!", "Reload Game");
                break;
            case "-32010":
                // In "Level1" this code opens the country popup instead of showing an error.
                if (Application.loadedLevelName == "Level1")
                {
                    MonoSingleton<PageController>.inst.ClickCountryPop();
                }
                else
                {
                    Singleton<AlertFor>.inst.AlertForLoadLevel("ERROR", result, "OK");
                }
                break;
            case "-32013":
            case "-32014":
            case "-32015":
            case "-32016":
            case "-32050":
                Singleton<AlertFor>.inst.AlertForLoadLevel("ERROR", "Client and server are out of sync!", "Reload Game");
                break;
            case "-32052":
            case "-32053":
            case "-32054":
                Singleton<AlertFor>.inst.AlertForNothing("ERROR", "Purchase Failed", "OK");
                break;
            case "-32024":
                Singleton<AlertFor>.inst.AlertForNothing("ERROR",result,"OK");
                break;
            default:
                Singleton<AlertFor>.inst.AlertForLoadLevel("ERROR", result, "OK");
                break;
        }
    }

    /// <summary>
    /// The server reports an existing account bound to this social login. Its user id is stored in
    /// TempData, and the player is asked to confirm; only OK runs Binding.
    /// </summary>
    public void BindingSocialAccount(object result)
    {
        var dic = result as Dictionary<string, object>;
        var userId = dic["userId"].ToString(); 
        var userAlias = dic["userAlias"].ToString(); 
        var country = (Country)(int.Parse(dic["country"].ToString()));
        var  exp=int.Parse(dic["exp"].ToString());
        var playerLevel = Util.GetPlayerLevel(exp);
        var graph = Json.Deserialize(dic["headquarter"].ToString()) as Dictionary<string, object>;
        var level = int.Parse(graph["level"].ToString());
        // A headquarter level below 1 is shown as 1.
        level = Mathf.Max(1, level);
        MonoSingleton<TempData>.inst.Put("UserId", userId);


        Singleton<AlertFor>.inst.AlertForTwoButton("INFO", MonoSingleton<LanguageManager>.inst.GetText("BoundAccountMsg",userAlias,MonoSingleton<LanguageManager>.inst.GetText(country.ToString()),playerLevel,level)
                                                                                                                                                               , "CANCEL", "OK",null,
                                                                                                                                                               Binding);
    }

    public void BindingSocialAccountSuccess(object result)
    {
        MonoSingleton<PageController>.inst.ClickSecondMask();
        UpdateProfile(result);
    }

    /// <summary>
    /// Switches to the bound account: resets the building and army state, takes UserId from the
    /// TempData entry set by BindingSocialAccount, then reloads "Level1".
    /// </summary>
    void Binding()
    {
        Headquarter.Inst.Load(null);
        ArmorWorkshop.Inst.Load(null);
        AirforceWorkshop.Inst.Load(null);
        ArmyManager.Inst.RefreshBeforeNewUserProfileDownload();
        Player.Instance.UserId = MonoSingleton<TempData>.inst.Get("UserId").ToString();
        Player.Instance.Level = 0;
        MonoSingleton<AchievementManager>.inst.Reset();
        LoadingUtil.LoadLevel("Level1");
    }

    public void UpdateLeaderboard(object result)
    {
        MonoSingleton<LeaderboardManager>.inst.UpdateLeaderboard(result);
    }

    public void UpdateLeaderboardFriend(object result)
    {
        MonoSingleton<LeaderboardManager>.inst.UpdateLeaderboardFriend(result);
    }

    public void VerificationSuccess(object result)
    {
        UpdateProfile(result);
        Messenger.Broadcast("VerificationSuccessed");
    }

    /// <summary>
    /// Always updates the profile, but broadcasts only when the reply contains "orderId".
    /// </summary>
    public void VerificationSuccess_Nd(object result)
    {
        UpdateProfile(result);
        var dic = result as Dictionary<string, object>;
        if (dic.ContainsKey("orderId"))
        {
            var orderId = (string)dic["orderId"];
            Messenger<string>.Broadcast("VerificationSuccessed",orderId);
        }
    }

    //更新遊戲後臺來的獎勵信息
    public void UpdataGameRewardInfo(object result)
    {
        MonoSingleton<GameEndController>.inst.Init(result);
    }

}
