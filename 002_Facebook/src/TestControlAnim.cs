/*
 * Drives a BoneAnimation by hand: key 0 loops stand1, key 1 plays stand2 once and then queues
 * stand1, key 2 plays fire, and key 3 stops. Every 3 seconds Update also plays the idle sequence
 * if its random deadline has passed while stand1 is playing.
 */
using UnityEngine;
using SmoothMoves;

public class TestControlAnim : MonoBehaviour {

	[SerializeField]
	private BoneAnimation boneAnim;


	private float nextPlayIdleTime;

	private float lastSeekIdleTime;

	void Update() {
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			PlayStand();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			PlayIdle();
		}
		else if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			boneAnim.Play("fire");
		}
		else if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			boneAnim.Stop();
		}

		if (Time.time - lastSeekIdleTime > 3)
		{
			lastSeekIdleTime = Time.time;

			if (Time.time > GetNextPlayIdleTime() && boneAnim.IsPlaying("stand1"))
			{
				PlayIdle();
			}
		}
	}

	private void PlayStand()
	{
		boneAnim["stand1"].wrapMode = WrapMode.Loop;
		boneAnim.CrossFade("stand1", 0.1f);

		ResetNextPlayIdleTime();
	}

	private void PlayIdle()
	{
		boneAnim["stand2"].wrapMode = WrapMode.Once;
		boneAnim.CrossFade("stand2");
		boneAnim.CrossFadeQueued("stand1");

		ResetNextPlayIdleTime();
	}

	private float GetNextPlayIdleTime()
	{
		// Zero means no deadline has been set yet, so the first check schedules one instead of
		// playing idle at once.
		if (nextPlayIdleTime == 0)
		{
			ResetNextPlayIdleTime();
		}

		return nextPlayIdleTime;
	}

	private void ResetNextPlayIdleTime()
	{
		// Random.Range with int arguments excludes the maximum, so the next idle comes 20 to 34
		// whole seconds from now.
		nextPlayIdleTime = Time.time + Random.Range(20, 35);
	}
}
