/*
 * Steps through a BoneAnimation's clips from the arrow keys. Right moves forward and wraps from
 * the last clip to 0, Left moves back and wraps from 0 to the last, and Down stops and restarts
 * the current clip. With no BoneAnimation the clip count stays 0, so Update returns at once.
 */
using UnityEngine;
using SmoothMoves;

public class NewAnimControl : MonoBehaviour {

	private BoneAnimation _anim;

	private int clipCnt;

	private int curClip;

	void Start () {
		_anim = this.GetComponent<BoneAnimation>();
		if (_anim != null)
		{
			clipCnt = _anim.GetClipCount();
		}

		curClip = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (clipCnt == 0)
		{
			return;
		}

		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			curClip++;
			curClip = curClip % clipCnt;

			if (_anim != null)
			{
				_anim.Play(curClip);
			}
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			curClip--;
			if (curClip < 0)
			{
				curClip = clipCnt - 1;
			}

			if (_anim != null)
			{
				_anim.Play(curClip);
			}
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			if (_anim != null)
			{
				_anim.Stop();
				_anim.Play(curClip);
			}
		}
	}

}
