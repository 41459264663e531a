/*
 * Bindable model for the profile page, also handling the account-binding flow. Clicking the
 * account button compares the player's UserId with the device id. If they match, a confirm dialog
 * offers BindingAccount, which signs in through GPGSAndroid when needed and passes Util.Md5 of the
 * returned player id to UpdatePlayerId. That method sends the bindingSocialAccount RPC only when
 * the id differs from the current UserId. The remaining members are Property-backed values filled
 * by ProfilePageLogic, plus buttons that forward to PageController.
 */
using System;
using UnityEngine;
using EZData;

[Serializable]
public class ProfilePageModel : Context
{
	private readonly Property<string> _privateTotalTimeProperty = new Property<string>();
	private readonly Property<int> _privateTotalKillProperty = new Property<int>();
	private readonly Property<int> _privateTotalDeathProperty = new Property<int>();

	private readonly Property<string> _privateUnitKindOwnedProperty = new Property<string>();

    /// <summary>
    /// Called as the OK callback of the confirm dialog in OnAccountClicked.
    /// </summary>
    private void BindingAccount()
    {
        MyDebug.Debug.Log("BindingAccount");
        if (GPGSAndroid.IsSigndIn())
        {
             // Already signed in: the id is available at once and no events are needed.
             GPGPlayer playerInfo = GPGSAndroid.GetPlayerInfo();
            UpdatePlayerId(Util.Md5(playerInfo.playerId));
        }
        else
        {
            // Both handlers are attached before SignIn so whichever outcome fires is caught; each
            // handler detaches both, so one attempt triggers one handler and repeated clicks do
            // not stack subscriptions.
            GPGSManager.SignInSucceededEvent += SignInSucceeded;
            GPGSManager.SignInFailedEvent += SignInFailed;
            GPGSAndroid.SignIn();
        }
    }

    private void SignInSucceeded(string playerId)
    {
        GPGSManager.SignInSucceededEvent -= SignInSucceeded;
        GPGSManager.SignInFailedEvent -= SignInFailed;
        UpdatePlayerId(Util.Md5(playerId));
    }

    private void SignInFailed(string error)
    {
        GPGSManager.SignInSucceededEvent -= SignInSucceeded;
        GPGSManager.SignInFailedEvent -= SignInFailed;
        Singleton<AlertFor>.inst.AlertForNothing("ERROR", "SignFailed", "OK");
    }

    /// <summary>
    /// An empty or null id is ignored silently. An id equal to the current UserId means this
    /// account is already bound, so only an alert is shown.
    /// </summary>
    private void UpdatePlayerId(string _sourceId)
    {
        if (!string.IsNullOrEmpty(_sourceId))
        {
            if (_sourceId != Player.Instance.UserId)
            {
                // Input is blocked with a mask before the RPC goes out, so the page cannot be used
                // while the binding request is pending.
                MonoSingleton<PageController>.inst.BringInSecondMaskForBlockInput();
                MonoSingleton<UserWWWService>.inst.RPC("bindingSocialAccount", _sourceId);
            }
            else
            {
                Singleton<AlertFor>.inst.AlertForNothing("ACCOUNT", "BoundAccount", "OK");
            }
        }
    }

    public void OnAccountClicked()
    {
        MyDebug.Debug.Log(Player.Instance.UserId);
        MyDebug.Debug.Log(MonoSingleton<DeviceInfo>.inst.DeviceId);
        // A UserId equal to the device id is taken as not yet bound to a social account; any other
        // value counts as bound.
        if (Player.Instance.UserId == MonoSingleton<DeviceInfo>.inst.DeviceId)
        {
            // BindingAccount runs only when the user picks OK; CANCEL passes null and does
            // nothing.
            Singleton<AlertFor>.inst.AlertForTwoButton("ACCOUNT", "BindingAccount", "CANCEL", "OK", null, this.BindingAccount);
        }
        else
        {
            Singleton<AlertFor>.inst.AlertForNothing("ACCOUNT", "BoundAccount", "OK");   
        }
    }

    #region date binding

    public Property<string> TotalTimeProperty
    {
        get { return _privateTotalTimeProperty; }
    }

    public string TotalTime
    {
        get { return TotalTimeProperty.GetValue(); }
        set { TotalTimeProperty.SetValue(value); }
    }

    public Property<int> TotalKillProperty
    {
        get { return _privateTotalKillProperty; }
    }

    public int TotalKill
    {
        get { return TotalKillProperty.GetValue(); }
        set { TotalKillProperty.SetValue(value); }
    }

    public Property<int> TotalDeathProperty
    {
        get { return _privateTotalDeathProperty; }
    }

    public int TotalDeath
    {
        get { return TotalDeathProperty.GetValue(); }
        set { TotalDeathProperty.SetValue(value); }
    }

	public Property<string> UnitKindOwnedProperty
	{
		get { return _privateUnitKindOwnedProperty; }
	}
	
	public string UnitKindOwned
	{
		get { return UnitKindOwnedProperty.GetValue(); }
		set { UnitKindOwnedProperty.SetValue(value); }
	}

	#endregion

	public void ClickVSRating(){
		MonoSingleton<PageController>.inst.ClickVSRating();
	}


	public void ClickSetting(){
		MonoSingleton<PageController>.inst.ClickSetting();
	}

}
