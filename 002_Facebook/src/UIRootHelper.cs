/*
 * Sets pixel-perfect scaling and caps the maximum height on wide screens.
 */
using UnityEngine;

public class UIRootHelper : MonoBehaviour
{

		private UIRoot root;
		public Vector2 textureSize = new Vector2 (1280, 768);
		// Use this for initialization
		void Awake ()
		{
				this.root = GetComponent<UIRoot> ();
				CalculateActiveHeigh ();
		}

		private void CalculateActiveHeigh ()
		{
				this.root.scalingStyle = UIRoot.	Scaling	.	PixelPerfect;
				// For a 1136x640 screen, changeX = 640/640*1136 = 1136, which is under 1280, so
				// there is no cap. For 2560x1080, changeX = 768/1080*2560 ≈ 1820, so the cap is
				// 1280/2560*1080 = 540.
				float changeX = Mathf.Clamp (Screen.height, 640f, 768f) / (float)Screen.height * Screen.width;
				if (changeX > textureSize.x) {
						this.root.maximumHeight = Mathf.RoundToInt (Mathf.Clamp (textureSize.x / (float)Screen.width * (float)Screen.height, 0, textureSize.y));
						
				}
				
		}
	
}
