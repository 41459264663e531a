/*
 * Plays the starEffect animation on a PackedSprite 0.3 seconds after Play and stops it 2 seconds
 * later, restoring the original color at full alpha and unit scale. While playing, Update
 * reapplies the sprite's current Color every frame.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Star effect.
/// 星星特效
/// </summary>
public class StarEffect : MonoBehaviour 
{	
	PackedSprite ps;
	private bool isPlaying = false;

	private Color oriColor;

	void Start () 
	{
		ps = transform.GetComponent<PackedSprite> ();
		oriColor = ps.color;
		oriColor.a = 1;
	}

	void Update()
	{
		if (isPlaying)
		{
			ps.SetColor (ps.Color);
		}
	}

	public void Play()
	{
		 StartCoroutine (Play_real ());
	}

	IEnumerator Play_real()
	{
		yield return new WaitForSeconds (0.3f);
		isPlaying = true;
		animation.Play ("starEffect");
		Invoke ("Stop", 2);
	}

	public void Stop()
	{
		isPlaying = false;
		animation.Stop ();
		ps.SetColor (oriColor);
		ps.transform.localScale = Vector3.one;
	}
}
