/*
 * Lets the player edit their display name. ChangeNameModel holds the bound alias, opens a native
 * text prompt through GPGSAndroid, and sends a ChangeUserAlias RPC on confirm. ChangeNamePageLogic
 * binds the model and reloads the player's current alias each time the page is enabled.
 */
using UnityEngine;

public class ChangeNameModel : EZData.Context
{
	readonly EZData.Property<string> _privateUserAliasProperty = new EZData.Property<string>();
	
	public ChangeNameModel()
	{
	}
	
	public EZData.Property<string> UserAliasProperty {
		get { return _privateUserAliasProperty; }
	}
	
	public string UserAlias {
		get { return UserAliasProperty.GetValue(); }
		set { UserAliasProperty.SetValue(value);  }
	}
	
	public void OnInputClicked()
	{
		MyDebug.Debug.Log("OnInputClicked");
		// The handler unsubscribes itself when the prompt returns, so it fires once per prompt.
		// The current alias is passed in as the prompt's starting text.
		GPGSManager.PromptFinishedWithTextEvent += promptFinishedWithTextEvent;
		GPGSAndroid.ShowAlertPrompt(MonoSingleton<LanguageManager>.inst.GetText("CHANGE YOUR NAME"),
				MonoSingleton<LanguageManager>.inst.GetText("ChangeNameMsg"), 
				"username", 
				UserAlias,
			MonoSingleton<LanguageManager>.inst.GetText("OK"), 
			MonoSingleton<LanguageManager>.inst.GetText("CANCEL"),
				true, 
				16);	
	}
	
	
	public void OnButtonClicked()
	{	
		// Sends nothing when the alias is empty or equal to Player.Instance.UserAlias.
		if(string.IsNullOrEmpty(UserAlias))
		{
			return;
		}
		else
		{
			if(UserAlias!=Player.Instance.UserAlias)
			{
				MonoSingleton<UserWWWService>.inst.RPC ("ChangeUserAlias", UserAlias);
			}
		}
	}
	
	private void promptFinishedWithTextEvent(string newName)
	{
		GPGSManager.PromptFinishedWithTextEvent -= this.promptFinishedWithTextEvent;	

		if(string.IsNullOrEmpty(newName))
		{
			return;
		}
		
		// Longer names are cut down: a 20-character name keeps its first 16 characters. An empty
		// result returns early and leaves UserAlias unchanged.
		if(newName.Length>16)
		{
			newName = newName.Substring(0,16);
		}
		
		UserAlias = newName;
	}
}

public class ChangeNamePageLogic : MonoBehaviour {
	
	public NguiRootContext View;
	ChangeNameModel root = new ChangeNameModel();

	// Use this for initialization
	void Awake () {
		
		if(View==null)
		{
			View = GetComponent<NguiRootContext>();	
		}
		
		if(View==null)
		{
			MyDebug.Debug.LogError("View is null",this.gameObject);
		}
		
		View.SetContext(root);

	}
	
	/// <summary>
	/// Runs on every enable, so any edited but unsent alias is replaced by the player's stored one.
	/// </summary>
	void OnEnable()
	{
		InitChangeNamePage();
	}
	
	void InitChangeNamePage()
	{
		root.UserAlias = Player.Instance.UserAlias;
	}
}
