/*
 * Counts a SpriteText's number up to a target each frame, then shows the exact target and removes
 * this component.
 */
using UnityEngine;
using EZGUI;

public class IncreaseEffect : MonoBehaviour {
	SpriteText tmpText;
	int targetInt;
	int currentInt;
	float increaseSpeed;
	
	// Update is called once per frame
	void Update () {
		if(currentInt < targetInt){
			currentInt += (int)(Time.deltaTime * increaseSpeed);
			// The 0,0 format adds group separators and keeps at least two digits, so 12345 shows
			// as 12,345.
			tmpText.Text = string.Format("{0:0,0}", currentInt);
		}else{
			if(tmpText){
				tmpText.Text = string.Format("{0:0,0}", targetInt);
				Destroy(this);
			}
		}
	}
	
	/// <summary>
	/// Targets above 1000 count at target/3 per second, so 6000 takes about 3 seconds; smaller
	/// targets count at 500 per second.
	/// </summary>
	public void StartIncrease(SpriteText spriteText, int tmpTarget)
	{
		tmpText = spriteText;
		targetInt = tmpTarget;
		//Set increase speed
		if(tmpTarget > 1000)
			increaseSpeed = tmpTarget/3.0f;
		else
			increaseSpeed = 500;
	}
	
	public void StartIncrease(SpriteText spriteText, int fromVal, int tmpTarget, float increaseTime)
	{
		tmpText = spriteText;
		targetInt = tmpTarget;
		currentInt = fromVal;
		//Set increase speed
		if(tmpTarget > 1000)
			increaseSpeed = tmpTarget/increaseTime;
		else
			increaseSpeed = 500;
	}
}
