/*
 * Runs the popup shown before a PvP match, charging its entry cost and refunding it on failure.
 * Awake binds the context, loads a headquarters-level to price table from the PvpPriceData
 * resource and subscribes to "ReturnMoney" and "PayForPvp". Init fills the popup: below level 2 it
 * shows a lock message, otherwise the price. OnClickOk needs at least one soldier or armor unit,
 * then GotoPvp splits the cost into silver and diamonds, deducts both locally and opens matching.
 * needGold and needDiamond keep the amounts so PayForPvp can report them to the server and
 * ReturnMoney can restore them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpAlertPopupLogic : MonoBehaviour {

	public NguiRootContext View;
	public PvpAlertPopupContext Context;

	private int price;

	public GameObject
		costObj;
	
	private int needGold;
	
	private int needDiamond;
	
	Hashtable levelPriceTable = new Hashtable();

    /// <summary>
    /// Keys are levels as strings, so level 4 looks up "4"; an unlisted level gives price 0, and a
    /// value that is not an integer makes int.Parse throw.
    /// </summary>
    int GetPrice()
    {
		string level = Headquarter.Inst.Level.ToString();
		if(levelPriceTable.ContainsKey(level))
		{
			return int.Parse(levelPriceTable[level].ToString());
		}
		return 0;
    }

    void Awake () {
		Context = new PvpAlertPopupContext();
		
		View.SetContext( Context );
		
		string jsonSheetStr = Util.GetRecourceText ("PvpPriceData");
		levelPriceTable = MiniJsonExtensions.hashtableFromJson (jsonSheetStr);
		
		// Listeners are added in Awake and removed in OnDestroy, so refunds and payment reports
		// still arrive while the popup is hidden.
		Messenger.AddListener ("ReturnMoney", ReturnMoney);
		Messenger.AddListener ("PayForPvp", PayForPvp);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("ReturnMoney", ReturnMoney);
		Messenger.RemoveListener("PayForPvp", PayForPvp);
	}

	public void Init(){
		if (Headquarter.Inst.Level < 2) {
			costObj.SetActive (false);
			Context.Message = MonoSingleton<LanguageManager>.inst.GetText("LockPvpMsg"); 
			Context.ButtonTitle =  MonoSingleton<LanguageManager>.inst.GetText("OK");
		}else{
			// Price is cached here and reused by OnClickOk, so Init must run before the button is
			// clicked.
			price = GetPrice();			
			Context.Message = MonoSingleton<LanguageManager>.inst.GetText("PvpMsg");
			Context.ButtonTitle =  MonoSingleton<LanguageManager>.inst.GetText("GO!");
			
			Context.CostVal = price.ToString ();
			if (price > Player.Instance.Silver) {
				Context.TextColor = Color.red;
			} else {
				Context.TextColor = Color.black;
			}
			costObj.SetActive (true);
		}
		
	}
	
	public void OnClickOk() {
		if (Headquarter.Inst.Level < 2) {
			MonoSingleton<PageController>.inst.ClickFirstMask ();
		}else{
			int num = TrainingCamp.Inst.GetExistPopu (ArmyCategory.SOLDIERS) + TrainingCamp.Inst.GetExistPopu (ArmyCategory.ARMOR);	
			// No soldiers or armor in the training camp: a message is shown and nothing is
			// charged.
			if (num < 1) {

				string txt = MonoSingleton<LanguageManager>.inst.GetText("TrainFirst");
				TxtMsgPage.PopTxtMsg(txt, null);
			} else {
				GotoPvp (price);			
			}
		}
	}
	
	void GotoPvp(int price){
		// Short on silver: for price 100 and 60 silver, the alert is asked to cover 40, all 60
		// silver is taken and the diamond amount is read from TempData after the alert call;
		// GotoPvpReduceMoney runs only as the alert's callback.
		if (Player.Instance.Silver < price) {
			Singleton<AlertFor>.inst.AlertForMissingResource (price - Player.Instance.Silver, 0, GotoPvpReduceMoney);			
			needDiamond = int.Parse (MonoSingleton<TempData>.inst.Get ("NeedDiamond").ToString ());
			needGold = Player.Instance.Silver;
		} else {
			needDiamond = 0;
			needGold = price;
			GotoPvpReduceMoney ();
		}
	}

	void GotoPvpReduceMoney(){
		MyDebug.Debug.Log ("GotoPvpReduceMoney<< gold:" + needGold + " diamond:" + needDiamond);
		// Silver pays needGold and Gold pays needDiamond.
		Player.Instance.Silver -= needGold;
		Player.Instance.Gold -= needDiamond;

		MonoSingleton<TerrainManager>.inst.InitPvp ();

		// Both masks are closed before the matching popup opens.
		MonoSingleton<PageController>.inst.ClickSecondMask ();
		MonoSingleton<PageController>.inst.ClickFirstMask ();

		MonoSingleton<PageController>.inst.ClickPvpMatchingPop ();
	}

	void PayForPvp(){
		Dictionary<string, string> paras = new Dictionary<string, string>();
		paras.Add ("needDiamond", needDiamond.ToString());
		paras.Add ("needGold", needGold.ToString());
		MonoSingleton<UserWWWService>.inst.RPC("PayForPvp", paras);
	}

	/// <summary>
	/// Adds back exactly what the last GotoPvpReduceMoney took; PvpPageLogic.MatchFailed broadcasts
	/// this message.
	/// </summary>
	void ReturnMoney(){
		Player.Instance.Silver += needGold;
		Player.Instance.Gold += needDiamond;
	}
}
