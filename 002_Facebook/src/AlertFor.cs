/*
 * Wraps AlertPop with ready-made alerts for missing resources, diamond-priced confirmations,
 * simple notices and app-level actions. Every method shows nothing unless a PageController exists.
 * When one does, it calls ClickAlertPop and fills the shared AlertPop model. Diamond-priced alerts
 * store the price under "NeedDiamond" in TempData and keep the caller's action in callback. Their
 * button runs CallbackForNeedDiamond, which re-reads the price. If the player's Gold is below it,
 * that method shows the missing-diamond alert; otherwise it runs the stored action once.
 */
using MyDebug;

public class AlertFor : Singleton<AlertFor>
{
    /// <summary>
    /// One pending action shared by every alert that stores one; a newer alert replaces an action
    /// that has not run yet.
    /// </summary>
    private System.Action callback;

    /// <summary>
    /// Sprite shown beside the message in the missing-diamond alert; the next field is the sprite
    /// drawn inside priced buttons.
    /// </summary>
    string diamondSpriteName = "TINY PACK";
    string diamondSpriteNameInButton = "Diamond";
   
    public void AlertForMissingResource(int missingGold, int missingIron, System.Action callback)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            string title = "YOU NEED MORE GOLD";
            string message = string.Empty;
            Debug.Log(missingGold + " " + missingIron);
            // The message key depends on which resource is short; if neither amount is positive,
            // the message stays empty.
            if (missingGold > 0 && missingIron <= 0)
            {
                message= LanguageManager.inst.GetText("BuyMissing1", missingGold);
            }
            else if (missingGold <= 0 && missingIron > 0)
            {
                message= LanguageManager.inst.GetText("BuyMissing2", missingIron);
            }

            else if (missingGold > 0 && missingIron > 0)
            {
                message= LanguageManager.inst.GetText("BuyMissing3", missingGold, missingIron);
            }
            // The price is the sum of the converted gold and iron shortfalls, and the button shows
            // it as plain digits.
            int diamondAmount = Util.GoldToDiamond(missingGold)+Util.IronToDiamond(missingIron);
            string buttonText = diamondAmount.ToString();
            this.callback = callback;
            // Stored before the popup opens, so CallbackForNeedDiamond reads this alert's price
            // rather than an older one.
            MonoSingleton<TempData>.inst.Put("NeedDiamond", diamondAmount);
            MonoSingleton<PageController>.inst.ClickAlertPop(false);

            AlertPop.inst.SetUpWithButtonSprite(title, message, buttonText, diamondSpriteNameInButton, CallbackForNeedDiamond);
        }
    }

    public void AlertForConfirmFinishWait(string _confirmName, int _seconds, System.Action _callback)
    {

        // The price comes from the remaining seconds, and the rest of the work is shared with
        // AlertForConfirmUseDiamond.
        int cost = Util.SccondToDiamond(_seconds);
        string title = "FINISH NOW";
        string message = LanguageManager.inst.GetText("FinishUpgrade", LanguageManager.inst.GetText(_confirmName), cost);
        AlertForConfirmUseDiamond(cost, title, message, _callback);
    }

    public void AlertForConfirmInstantUpgrade(string _confirmName, int _diamond, System.Action _callback)
    {
        string title = "INSTANT";
        string message = LanguageManager.inst.GetText("FinishUpgrade3", LanguageManager.inst.GetText(_confirmName), _diamond);
        AlertForConfirmUseDiamond(_diamond, title, message, _callback);
    }

    public void AlertForConfirmUseDiamond(int _needDiamond, string _title, string _msg, System.Action callback)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            string diamondCost = _needDiamond.ToString();
            this.callback = callback;
            MonoSingleton<TempData>.inst.Put("NeedDiamond", _needDiamond);
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            AlertPop.inst.SetUpWithButtonSprite(_title, _msg, diamondCost, diamondSpriteNameInButton, CallbackForNeedDiamond);
        }
    }

    public void AlertStopUpgrade(System.Action callback)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            string title = "STOP UPGRADE";
            string message = LanguageManager.inst.GetText("StopUpgrade");
            this.callback = callback;
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            // The STOP button runs the action directly, not through CallbackForNeedDiamond, and
            // CANCEL has no action.
            AlertPop.inst.SetUp(title, message, "CANCEL", "STOP", null, callback);
        }
    }



    public void AlertForMissingDiamond()
    {
        if (MonoSingleton<PageController>.Exist())
        {
            string title = "NOT ENOUGH DIAMOND";
            string infoString =LanguageManager.inst.GetText("GetMoreDiamond");
            string buttonText = "SHOP";
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            // A single SHOP button, handled by CallbackForEnterShop.
            AlertPop.inst.SetUpWithMessageSprite(title, infoString, buttonText, diamondSpriteName, CallbackForEnterShop);

        }
    }

    public void SimpleConfirm(string _title, string _msg, string _btnTxt, System.Action _callback)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            AlertPop.inst.SetUp(_title, _msg, _btnTxt, _callback);
        }

    }
    public void AlertForTwoButton(string _title, string _content, string _btnTxtL, string _btnTxtR, System.Action _callbackL, System.Action _callbackR)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            AlertPop.inst.SetUp(_title, _content, _btnTxtL, _btnTxtR, _callbackL, _callbackR);
        }
    }

    public void AlertForFinishUpgradeOther(string _otherName, int _needDiamond, System.Action callback)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            string title = "UPGRADE IN PROGRESS";
            string info =LanguageManager.inst.GetText("FinishUpgrade2",LanguageManager.inst.GetText(_otherName));
            string diamondCost = _needDiamond.ToString();
            this.callback = callback;
            MonoSingleton<TempData>.inst.Put("NeedDiamond", _needDiamond);
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            AlertPop.inst.SetUpWithButtonSprite(title, info, diamondCost, diamondSpriteNameInButton, CallbackForNeedDiamond);
        }
    }

    public void AlertForLoadLevel(string title, string msg, string buttonText)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(true);
            // Its button loads the scene "Level1".
            AlertPop.inst.SetUp(title, msg, buttonText, () => LoadingUtil.LoadLevel("Level1"));
        }
    }

    public void AlertForNothing(string title, string msg, string buttonText)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(false);
            AlertPop.inst.SetUp(title, msg, buttonText, null);
        }
    }

    public void AlertForUpgrade(string title, string msg, string buttonText)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(true);
            AlertPop.inst.SetUp(title, msg, buttonText, Singleton<AppStoreManager>.inst.OpenAppStroe);
        }

    }

    public void AlertForQuit(string title, string msg, string buttonText)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(true);
            AlertPop.inst.SetUp(title, msg, buttonText, () => UnityEngine.Application.Quit());
        }

    }

    public void AlertForRestart(string title, string msg, string buttonText)
    {
        if (MonoSingleton<PageController>.Exist())
        {
            MonoSingleton<PageController>.inst.ClickAlertPop(true);
            AlertPop.inst.SetUp(title, msg, buttonText, () => GameController.RestartGame());
        }
    }


    public void CallbackForNeedDiamond()
    {
        // TempData returns an object, so the price is parsed from its string form. It is compared
        // with Player.Instance.Gold.
        int neededD = int.Parse(MonoSingleton<TempData>.inst.Get("NeedDiamond").ToString());
        Debug.Log(neededD + " " + Player.Instance.Gold);
        if (Player.Instance.Gold < neededD)
        {
            AlertForMissingDiamond();
        }
        else
        {
            // Cleared before the action runs, so the action fires at most once. An action that
            // opens another priced alert keeps that alert's new callback instead of having it
            // wiped afterwards.
            if (callback != null)
            {
                System.Action pending = callback;
                callback = null;
                pending();
            }
        }
    }

    public void CallbackForEnterShop()
    {
		Debug.Log("CallbackForEnterShop");
        // Closes the first mask before opening the shop.
        MonoSingleton<PageController>.inst.ClickFirstMask();
        MonoSingleton<PageController>.inst.ClickShop();
    
    }

}
