/*
 * Sequences the end-of-fight screens. SetFightResult hands the result to the before-end panel and
 * the reward UI. Init then starts a coroutine that waits for any boss dialog and for the end
 * delay, and reads the server's result dictionary. It shows the before-end panel, then the reward
 * page, then an optional extra reward popup, raising the matching Show flag as each page appears.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GameEndController : MonoSingleton<GameEndController> {

	public bool ShowBeforeEndPage = false;
	public bool ShowRewardPage = false;
	public bool ShowExtraRewardPage = false;

	FightResult fightResult;

	public BeforeEndLogic beforeEndLogic;
	public GameRewardUI gameRewardUI;
	public ExtraRewardLogic extraRewardLogic;		
	public float BringTime = 0.2f;
	public Color titleColor_win;
	public Color titleColor_lose;
	public Color titleColor_tie;
	
	void OnTapEvt (TapGesture gesture)
	{
		hasTap = true;
	}
	
	public void SetFightResult(FightResult _result)
	{
		fightResult = _result;
		
		beforeEndLogic.SetFightResult(_result);
		gameRewardUI.SetFightResult(_result);
	}

	bool hasTap = false;
	public void Init(object result)
	{
		StartCoroutine(Init_Excute(result));
	}
	
	/// <summary>
	/// Values are parsed with int.Parse and bool.Parse on ToString(), so userData, gold, iron, xp
	/// and vsPoint must be present and numeric. condition2 and condition3 are read only when
	/// condition1 exists, and in that case they are required too.
	/// </summary>
	IEnumerator Init_Excute (object result)
	{
		var info = MonoSingleton<CityManager>.inst.GetCurrentMissionBriefInfo();
		// A boss win first waits 3 s, shows the commander dialog, and then polls every 0.1 s until
		// the dialog loses focus.
		if(fightResult==FightResult.Win && info.cityType==CityType.Boss)
		{
			yield return new WaitForSeconds(3);
			
			MonoSingleton<PageController>.inst.BringOutWaitForEndMask();
			
			CommanderDialog.Inst.WarnWinBossDialog(info.missionID);
			
			while(CommanderDialog.Inst.IsFocus)
			{
				yield return new WaitForSeconds(0.1f);
			}			
		}

		// Waits in real time until GameEndUIPopDelay seconds have passed since the fight's
		// EndTime.
		while(Time.realtimeSinceStartup - FightingManager.Inst.EndTime < FightingManager.Inst.GameEndUIPopDelay) {
			yield return null;
		}

		MonoSingleton<PageController>.inst.BringOutWaitForEndMask();

		var resultDict = result as Dictionary<string,object>;		
		
		var userData = resultDict["userData"];
		var client = new RPCClient();
		client.UpdateProfile(userData);		
		
		int gold 	= int.Parse(resultDict["gold"].ToString());
		int iron 	= int.Parse(resultDict["iron"].ToString());
		int xp 		= int.Parse(resultDict["xp"].ToString());
		int vsPoint = int.Parse(resultDict["vsPoint"].ToString());
		
		bool condition1 = false;
		bool condition2 = false;
		bool condition3 = false;
		
		if(resultDict.ContainsKey("condition1")){
			condition1 = bool.Parse(resultDict["condition1"].ToString());
			condition2 = bool.Parse(resultDict["condition2"].ToString());
			condition3 = bool.Parse(resultDict["condition3"].ToString());
		}

		beforeEndLogic.Init(condition1,condition2, condition3);
		ShowBeforeEndPage = true;

		// Example: a Win with state 2 active waits 4.5 + 0.25 = 4.75 s, and any other case waits 2
		// + 0.25 = 2.25 s. A tap ends the wait early. This countdown uses scaled Time.deltaTime,
		// unlike the real-time wait above.
		float waitBeforeEndTime = 0;
		if(fightResult == FightResult.Win && GlobalStateKeeper.Instance.IsInState(2))
		{
			waitBeforeEndTime += 4.5f;
		}
		else
		{
			waitBeforeEndTime += 2;
		}
		
		waitBeforeEndTime += BeforeEndLogic.BringTime;

		ExtFingerGestures.OnTapEvt += OnTapEvt;
		while(waitBeforeEndTime>0)
		{
			waitBeforeEndTime -=Time.deltaTime;
			if(hasTap)
			{
				break;
			}
			
			yield return null;
		}
		ExtFingerGestures.OnTapEvt -= OnTapEvt;
		beforeEndLogic.BringOut();
		
		// Lets the panel finish its two-step BringOut, then waits a further BringTime (0.2 s by
		// default) before the reward page appears.
		yield return new WaitForSeconds(BeforeEndLogic.BringTime);
		
		yield return new WaitForSeconds(BringTime);

		gameRewardUI.BringIn(xp, gold, iron, vsPoint);
		
		ShowRewardPage = true;


		
		// Waits at least 1 s, and then until the reward UI reports that it has shown the reward.
		yield return new WaitForSeconds(1);
		
		while(!gameRewardUI.hasShownReward){
			yield return null;
		}
		//ext rewards:
		if(resultDict.ContainsKey("extraGold")){
			int extraGold 	= int.Parse(resultDict["extraGold"].ToString());
			int extraIron 	= int.Parse(resultDict["extraIron"].ToString());
			int lastRankCredit 	= int.Parse(resultDict["lastRankCredit"].ToString());
			
			// The popup appears only for positive extra gold. extraIron and lastRankCredit must
			// exist whenever extraGold does.
			if(extraGold > 0){

				extraRewardLogic.Init(extraGold, extraIron, lastRankCredit);
				MonoSingleton<PageController>.inst.ClickExtraRewardPop();
				ShowExtraRewardPage = true;
			}
		}
		
		//Destroy terrain info
		if(resultDict.ContainsKey("missionId")){
			MonoSingleton<TerrainManager>.inst.DeleteTerrainInfo(resultDict["missionId"].ToString());
		}
	}

	
	public override void Release ()
	{
		
	}
}
