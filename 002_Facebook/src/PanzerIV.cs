/*
 * A simple tank that hides its chan bone, when present, while sweepMine is below 1. It refreshes
 * this after a successful Start and after each mine trigger.
 */
using UnityEngine;

public class PanzerIV : SimpleTank 
{
    protected override string GetGunTransName() 
	{
		return "gun01";
	}

    protected override void Start()
    {
        base.Start();
        if (enabled)
        {
            RefreshShovel();
        }
    }

	public override int TriggerMine()
	{
		int stand = base.TriggerMine();
		RefreshShovel();
		return stand;
	}

	private void RefreshShovel()
	{
		bool isHide = (sweepMine < 1);
		if (_anim.GetBoneTransform("chan") != null)
        {
			_anim.HideBone("chan", isHide);
        }
	}
}
