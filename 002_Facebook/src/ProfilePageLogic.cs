/*
 * Keeps the profile page's statistics in step with the player each time the page is shown. On
 * Awake, RootProfile wraps the page's ProfilePageModel and the shared Player instance, and the
 * pair becomes the NGUI view's binding context. On every OnEnable, the model's play time, kill and
 * death totals and owned-unit summary are recomputed from Player, ArmyManager and
 * BasicAttrManager.
 */
using UnityEngine;

public class RootProfile : EZData.Context
{
		public RootProfile (ProfilePageModel profile, Player player)
		{
			this.Profile = profile;
			this.Player = player;
		}

		public ProfilePageModel Profile { get; set; }

		public Player Player { get; set; }
}
public class ProfilePageLogic : MonoSingleton<ProfilePageLogic> 
{
	public NguiRootContext View;

	RootProfile root;

	ProfilePageModel Profile = new ProfilePageModel();

	void Awake() 
	{
        if (View == null)
        {
            View = GetComponent<NguiRootContext>();
        }

        if (View == null)
        {
            MyDebug.Debug.LogError("View is null");
            return;
        }

		// Profile is the same instance later filled by InitProfilePage, so the bound view sees
		// those updates without a second SetContext.
		root = new RootProfile(Profile, Player.Instance);

		View.SetContext(root);	
		
	}

	void OnEnable()
	{
		// Runs on every activation, not once, so the totals reflect play since the page was last
		// open.
		InitProfilePage();
		
	}

	private void InitProfilePage()
	{
		
		Profile.TotalTime = ServersTime.FormatTime(Player.Instance.GamePlayTime);

		// Offline and online counters are kept apart on Player; the page shows only their sum.
		Profile.TotalKill = Player.Instance.KillOffline + Player.Instance.KillOnline;

		Profile.TotalDeath = Player.Instance.DeathOffline + Player.Instance.DeathOnline;
		
	
		int finishedOpenUnits = ArmyManager.Inst.GetAllOpenUnitNum();
		
		// Forms "open/total", for example 12 finished open units out of 30 codes for the player's
		// country gives "12/30".
		Profile.UnitKindOwned = finishedOpenUnits+"/"+BasicAttrManager.instance.GetCodeList(Player.Instance.Country).Count;
	}
	
	public override void Release()
	{
		
	}

}
