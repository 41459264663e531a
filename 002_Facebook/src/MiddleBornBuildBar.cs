/*
 * Shows a countdown bar for a build: BeginBuild shows it and starts timing, Update fills it, and
 * Cancel hides and clears it.
 */
using UnityEngine;

public class MiddleBornBuildBar : MonoBehaviour {

	public EZGUI.UIProgressBar bar;
	public PackedSprite backPs;
	private float buildTime;

	private float lastTime;
	public bool isBuilding;

	void Start()
    {
		if(BattleManager.Inst.LocalBattleSite == BattleSite.Right)
        {
			transform.Rotate(0,180,0);
			// On the right side the object is turned 180 degrees, so the local z of the bar and
			// its background is negated as well.
			bar.transform.localPosition = InverseZ(bar.transform.localPosition);
			backPs.transform.localPosition = InverseZ(backPs.transform.localPosition);
		}
	}
	void Update () 
	{
		if(isBuilding == false)
		{
			return ;
		}
		
		// update progress

		if(lastTime > 0){
			lastTime -= Time.deltaTime;

			if(lastTime < 0)
            {
                lastTime = 0f;
            }

			// Fill is the elapsed fraction: buildTime 5 with 2 left gives 0.6. A buildTime of 0
			// skips this branch and completes on the next frame.
			bar.Value = (buildTime - lastTime)/buildTime;

		}else
        {
			BuildComplete();
		}
	}
	
	public void BeginBuild( float buildTime)
	{
		Hide(false);

		this.isBuilding = true;
		this.buildTime = lastTime = buildTime;
	}
	
	public void BuildComplete()
	{
		this.isBuilding = false;
	}
	
	public void Hide(bool val)
	{
		bar.Hide(val);
		backPs.Hide(val);
	}
	
	public void Cancel()
	{
		Hide(true);
		isBuilding = false;
		lastTime = buildTime = 0;
	}

	private Vector3 InverseZ(Vector3 pos)
    {
		return new Vector3(pos.x, pos.y, -pos.z);
	}
}
