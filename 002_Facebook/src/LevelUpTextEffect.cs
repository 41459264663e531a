/*
 * Plays the LevelUpTextEffect animation on a SpriteText 0.3 seconds after Play and stops it 2
 * seconds later. Stopping restores the original color at full alpha and resets the scale to one.
 * While playing, Update passes the text's current Color back to SetColor every frame.
 */
using System.Collections;
using UnityEngine;

using EZGUI;

/// <summary>
/// Level up text effect.
/// 升級字樣特效.
/// </summary>
public class LevelUpTextEffect : MonoBehaviour 
{	
	SpriteText spriteText;
	private bool isPlaying = false;

	private Color oriColor;

	void Start () 
	{
		spriteText = transform.GetComponent<SpriteText> ();
		oriColor = spriteText.color;
		oriColor.a = 1;
	}

	void Update()
	{
		if (isPlaying)
		{
			spriteText.SetColor (spriteText.Color);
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
		animation.Play ("LevelUpTextEffect");
		Invoke ("Stop", 2);
	}

	public void Stop()
	{
		isPlaying = false;
		animation.Stop ();
		spriteText.SetColor (oriColor);
		spriteText.transform.localScale = Vector3.one;
	}
}
