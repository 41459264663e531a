/*
 * Shows the extra reward popup after a fight. ExtraRewardLogicContext holds the bound gold and
 * iron strings plus the medal name and its localized text. ExtraRewardLogic fills these in Init,
 * plays the popup tween, and closes the popup through PageController.
 */
using UnityEngine;

public class ExtraRewardLogicContext : EZData.Context
{
		readonly EZData.Property<string> _privateGoldProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privateIronProperty = new EZData.Property<string>();

		readonly EZData.Property<string> _privateMedalNameProperty = new EZData.Property<string>();
		readonly EZData.Property<string> _privateMedalNameTxtProperty = new EZData.Property<string>();

		public ExtraRewardLogicContext ()
		{
		}

		public EZData.Property<string> GoldProperty {
			get { return _privateGoldProperty; }
		}

		public string Gold {
			get{ return GoldProperty.GetValue (); }
			set{ GoldProperty.SetValue (value); }
		}

		public EZData.Property<string> IronProperty {
			get { return _privateIronProperty; }
		}

		public string Iron {
			get{ return IronProperty.GetValue (); }
			set{ IronProperty.SetValue (value); }
		}

		public EZData.Property<string> MedalNameProperty {
			get { return _privateMedalNameProperty; }
		}
		
		public string MedalName {
			get{ return MedalNameProperty.GetValue (); }
			set{ MedalNameProperty.SetValue (value);}
		}		

		public EZData.Property<string> MedalNameTxtProperty {
			get { return _privateMedalNameTxtProperty; }
		}

		public string MedalNameTxt {
			get { return MedalNameTxtProperty.GetValue();}
			set { MedalNameTxtProperty.SetValue (value); }
		}
}


public class ExtraRewardLogic : MonoBehaviour {
	
	public NguiRootContext View;
	public ExtraRewardLogicContext Context;	
	public UIPlayTween extraRewardTween;
	public bool BringOutExraRewardUI = false;
	/// <summary>
	/// View must be set before Awake. extraRewardTween is replaced by this GameObject's
	/// UIPlayTween, overriding any value set in the inspector.
	/// </summary>
	void Awake () {
		Context = new ExtraRewardLogicContext();
		View.SetContext(Context);
		
		extraRewardTween = GetComponent<UIPlayTween>();
	}
	
	/// <summary>
	/// Amounts get a plus sign in front, so gold 150 is shown as "+150". The medal comes from the
	/// VS rating for rankCredit, and its name also serves as the LanguageManager key for the shown
	/// text.
	/// </summary>
	public void Init(int gold, int iron, int rankCredit){
		NGUITools.SetActive(gameObject, true);
		
		Context.Gold = "+" + gold;
		Context.Iron = "+" + iron;
		
		Context.MedalName = Util.GetVSRating(rankCredit).medal;
		Context.MedalNameTxt = MonoSingleton<LanguageManager>.inst.GetText(Context.MedalName);
		extraRewardTween.Play(true);
	}
	
	public void OnClickBtn_OK(){
		MonoSingleton<PageController>.inst.ClickSecondMask();
	}

	public void OnBringOut()
	{
		// Records that the popup has been brought out by raising BringOutExraRewardUI.
		BringOutExraRewardUI = true;
	}
}
