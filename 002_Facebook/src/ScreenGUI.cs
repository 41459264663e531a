/*
 * Draws the screen resolution as a "widthXheight" label, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenGUI : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnGUI()
	{
		GUILayout.Label(Screen.width + "X" + Screen.height, new GUILayoutOption[0]);
	}
}
