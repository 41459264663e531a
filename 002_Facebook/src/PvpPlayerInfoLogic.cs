/*
 * At wake-up, binds a new info context to the view. SetInfo then copies a player's alias, level,
 * rank credit, derived medal name and country into that context for display.
 */
using UnityEngine;
using EZData;

public class PvpPlayerInfoLogic : MonoBehaviour {

	public NguiRootContext View;

	public PvpPlayerInfoLogicContext Context;
	// Use this for initialization
	void Awake () {
		Context = new PvpPlayerInfoLogicContext(Player.Instance);
		View.SetContext (Context);
	}

	public void SetInfo(string alias, int level, int rankCredit, Country country)
	{
		Context.Alias = alias;
		Context.Level = level.ToString ();
		Context.RankCredit = rankCredit;
		Context.MedalName = Util.GetVSRating (rankCredit).medal;
		Context.Country = country.ToString ();
	}
}
