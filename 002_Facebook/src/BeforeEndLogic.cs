/*
 * Drives the panel shown right after a fight ends, before the reward page. BeforeEndLogicContext
 * holds the bound title text, title colour, three star sprite names and four visibility flags, and
 * BeforeEndLogic fills it and plays NGUI tweens, particles and sounds. SetFightResult must be
 * called before Init, because Init and BringIn both branch on the stored result. Init picks the
 * title and colour, may start a delayed star reveal, and then calls BringIn. BringOut later
 * reverses the tweens in two steps that are BringTime apart.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Binding model for the panel. Each private Property is exposed twice: once through a Property
/// getter for binding, and once through a plain getter and setter that read and write through it.
/// </summary>
public class BeforeEndLogicContext : EZData.Context
{
	//Tween
	readonly EZData.Property<string> _privateResultTitleProperty = new EZData.Property<string>();

	//Show Star
	readonly EZData.Property<string> _privateStarName1Property = new EZData.Property<string>();
	readonly EZData.Property<string> _privateStarName2Property = new EZData.Property<string>();
	readonly EZData.Property<string> _privateStarName3Property = new EZData.Property<string>();
	/// <summary>
	/// SetShowCondition writes all four flags at once. The reveal coroutine toggles the three
	/// numbered flags one by one.
	/// </summary>
	readonly EZData.Property<bool> _privateIsShowConditionProperty = new EZData.Property<bool>();
	readonly EZData.Property<bool> _privateIsShowCondition1Property = new EZData.Property<bool>();
	readonly EZData.Property<bool> _privateIsShowCondition2Property = new EZData.Property<bool>();
	readonly EZData.Property<bool> _privateIsShowCondition3Property = new EZData.Property<bool>();
	
	readonly EZData.Property<Color> _privateTitleColorProperty = new EZData.Property<Color>();
	
	public BeforeEndLogicContext()
	{
	}
	
	public EZData.Property<string> ResultTitleProperty {
		get { return _privateResultTitleProperty; }
	}
	
	public string ResultTitle {
		get { return ResultTitleProperty.GetValue(); }
		set { ResultTitleProperty.SetValue(value);  }
	}	
	
	//Show Star
	
	public EZData.Property<string> StarName1Property {
		get { return _privateStarName1Property; }
	}
	
	public string StarName1 {
		get { return StarName1Property.GetValue(); }
		set { StarName1Property.SetValue(value); }
	}
	
	public EZData.Property<string> StarName2Property {
		get { return _privateStarName2Property; }
	}
	
	public string StarName2 {
		get { return StarName2Property.GetValue(); }
		set { StarName2Property.SetValue(value); }
	}
	
	public EZData.Property<string> StarName3Property {
		get { return _privateStarName3Property; }
	}
	
	public string StarName3 {
		get { return StarName3Property.GetValue(); }
		set { StarName3Property.SetValue(value); }
	}
	
	
	
	public EZData.Property<bool> IsShowConditionProperty {
		get { return _privateIsShowConditionProperty; }
	}
	
	public bool IsShowCondition {
		get { return IsShowConditionProperty.GetValue(); }
		set { IsShowConditionProperty.SetValue(value); }
	}
	
	public EZData.Property<bool> IsShowCondition1Property {
		get { return _privateIsShowCondition1Property; }
	}
	
	public bool IsShowCondition1 {
		get { return IsShowCondition1Property.GetValue(); }
		set { IsShowCondition1Property.SetValue(value); }
	}
	
	public EZData.Property<bool> IsShowCondition2Property {
		get { return _privateIsShowCondition2Property; }
	}
	
	public bool IsShowCondition2 {
		get { return IsShowCondition2Property.GetValue(); }
		set { IsShowCondition2Property.SetValue(value); }
	}
	
	public EZData.Property<bool> IsShowCondition3Property {
		get { return _privateIsShowCondition3Property; }
	}
	
	public bool IsShowCondition3 {
		get { return IsShowCondition3Property.GetValue(); }
		set { IsShowCondition3Property.SetValue(value); }
	}
	
	public void SetShowCondition(bool val){
		// The chained assignment is evaluated right to left, so IsShowCondition is written first
		// and IsShowCondition3 last, all with val.
		IsShowCondition3 = IsShowCondition2 = IsShowCondition1 = IsShowCondition =val;
	}
	
	public EZData.Property<Color> TitleColorProperty {
		get { return _privateTitleColorProperty; }
	}
	
	public Color TitleColor {
		get { return TitleColorProperty.GetValue(); }
		set { TitleColorProperty.SetValue(value); }
	}
}

public class BeforeEndLogic : MonoBehaviour {
	
	/// <summary>
	/// Delay between the two halves of BringOut_Real. GameEndController also waits this long after
	/// calling BringOut.
	/// </summary>
	public const float BringTime = 0.25f;
	public  NguiRootContext View;
	public BeforeEndLogicContext Context;
	//Tween
	public UIPlayTween titleTween;
	public UIPlayTween smallSpritePlayTween;
	
	FightResult result;
	UIPlayTween myPlayTween;
	
	public TweenScale tweenScale;	
	public UIPlayTween[] starTweens;
	public UnityEngine.ParticleSystem winStar;
	
	public GameObject title;
	
	/// <summary>
	/// Creates and binds the context, so View must already be assigned in the inspector.
	/// myPlayTween comes from this GameObject and is used by both BringIn and BringOut.
	/// </summary>
	void Awake () {
		Context = new BeforeEndLogicContext();
		View.SetContext(Context);
		
		myPlayTween = GetComponent<UIPlayTween>();
	}
	
	
	public void SetFightResult(FightResult _result)
	{
		result = _result;
	}	
	
	/// <summary>
	/// Each con flag says whether that star is earned. Example: a Win with con1 true, con2 false,
	/// con3 true and state 16 active starts with three Star_Empty sprites; the coroutine later
	/// makes stars 1 and 3 full. A Tie or a Lose clears every condition flag.
	/// </summary>
	public void Init(bool con1,bool con2,bool con3)
	{
		NGUITools.SetActive(gameObject,true);
		
		// Resets all three stars to empty first, so a reused panel does not keep stars from an
		// earlier result.
		Context.StarName1 = Context.StarName2 = Context.StarName3 = GetStarNameI(false);
		
		if(result==FightResult.Win)
		{					
			iTween.ScaleFrom(title, iTween.Hash(
					"time",1f,
					"scale",new Vector3(1.5f,1.5f,1f),
					"easetype",iTween.EaseType.easeOutElastic)); 

			// The star reveal runs only while GlobalStateKeeper reports state 16. Otherwise every
			// condition flag is cleared.
			if(GlobalStateKeeper.Instance.IsInState(16))
			{
				StartCoroutine(DelayShowConidtions(con1,con2,con3));
			}
			else
			{
				Context.SetShowCondition(false);
			}			
			
			// The title depends on the current mission's city type. Each title string is passed as
			// a LanguageManager key.
			var info = MonoSingleton<CityManager>.inst.GetCurrentMissionBriefInfo();

			if(info.cityType==CityType.Boss)
			{
				Context.ResultTitle = MonoSingleton<LanguageManager>.inst.GetText("BOSS BASE CAPTURED!");	
			}
			else if(info.cityType==CityType.IronMine)
			{
				Context.ResultTitle = MonoSingleton<LanguageManager>.inst.GetText("IRON BASE CAPTURED!");
			}
			else
			{
				Context.ResultTitle = MonoSingleton<LanguageManager>.inst.GetText("VICTORY!");
			}
			Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_win;

		}
		else if(result==FightResult.Tie)
		{
			Context.SetShowCondition(false);
			
			Context.ResultTitle = MonoSingleton<LanguageManager>.inst.GetText("TIE!");
			Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_tie;	
		}
		else
		{
			Context.SetShowCondition(false);
			
			Context.ResultTitle = MonoSingleton<LanguageManager>.inst.GetText("LOSE!");	
			
			Context.TitleColor = MonoSingleton<GameEndController>.inst.titleColor_lose;	
		}
		
		// BringIn runs at once for every result. The star coroutine, if it was started, continues
		// on its own afterwards.
		BringIn();
	}
	
	
	/// <summary>
	/// Starts two seconds after Init. It sets the earned sprite names, then shows each earned star
	/// in the order 1, 2, 3, playing its tween and pausing 0.5 s after each. With con1 and con3
	/// true, star 1 appears at about 2 s and star 3 at about 2.5 s. Unearned stars stay shown with
	/// Star_Empty, because SetShowCondition(true) has already set every flag. starTweens needs an
	/// entry for the index of each earned star.
	/// </summary>
	IEnumerator DelayShowConidtions(bool con1,bool con2,bool con3)
	{		
		yield return new WaitForSeconds(2f);
		

		titleTween.Play(true);
		Context.SetShowCondition(true);
		//显示之前，需要保存结果
		Context.StarName1 = GetStarNameI(con1);
		Context.StarName2 = GetStarNameI(con2);
		Context.StarName3 = GetStarNameI(con3);
		
		//开启动画之前重置
		if(con1)
		{
			// Only earned stars have their flag dropped to false here. Each goes back to true
			// below when its turn in the sequence comes.
			Context.IsShowCondition1 = false;  
		}
		if(con2)
		{
			Context.IsShowCondition2 = false;  
		}
		if(con3)
		{
			Context.IsShowCondition3 = false;   
		}
		
		float starTime = 0.5f;
		if(con1)
		{ 
			Context.IsShowCondition1 = true;  
			starTweens[0].Play(true);
			yield return new WaitForSeconds(starTime); 
		}
		
		if(con2)
		{ 
			Context.IsShowCondition2 = true;  
			starTweens[1].Play(true);
			yield return new WaitForSeconds(starTime); 
		}
		
		if(con3)
		{ 
			Context.IsShowCondition3 = true;  
			starTweens[2].Play(true);
			yield return new WaitForSeconds(starTime);
		}
	}

	/// <summary>
	/// Returns the Star_Full sprite name for an earned star and Star_Empty otherwise.
	/// </summary>
	string GetStarNameI(bool condi)
	{
		if(condi)
		{
			return "Star_Full";
		}
		else
		{
			return "Star_Empty";
		}
	}
	
	/// <summary>
	/// Plays the panel tweens forward with tweenScale on group 0 and chooses the end sound. A Win
	/// also clears the winStar particles and replays them. A Tie falls through to the last branch.
	/// </summary>
	public void BringIn()
	{
		myPlayTween.Play(true);

		tweenScale.tweenGroup=0;
		smallSpritePlayTween.Play(true);
		
		if(result==FightResult.Lose)
		{
			UnitsAudioHelper.PlayeUIClip("LoseFight");
		}
		else if(result==FightResult.Win)
		{				
			winStar.Clear();
			winStar.Play();
			UnitsAudioHelper.PlayeUIClip("WinFight");	
			
		}
		else
		{
			UnitsAudioHelper.PlayeUIClip("PlanishFight");
		}
	}
	
	public void BringOut()
	{
		StartCoroutine(BringOut_Real());
	}
	
	/// <summary>
	/// First reverses the small sprite tween on group 1. Only after BringTime does it reverse the
	/// panel's own tween.
	/// </summary>
	IEnumerator BringOut_Real()
	{
		tweenScale.tweenGroup=1;
		smallSpritePlayTween.Play(false);
		
		yield return new WaitForSeconds(BringTime);	
		
		myPlayTween.Play(false);
	}
	
	
	public void OnStarFinished()
	{
		InGameCameraControl.Inst.ShakeCamera(5, 0.1f);
		UnitsAudioHelper.PlayeUIClip("EndUIStarFinish");
	}
}
