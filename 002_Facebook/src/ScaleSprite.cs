/*
 * At Start, resizes a Simple-type sprite to its pixel-perfect size times scale; for example,
 * 100x40 at scale 1.5 becomes 150x60.
 */
using UnityEngine;

[ExecuteInEditMode ]
public class ScaleSprite : MonoBehaviour
{
		private UISprite sprite;
		public float scale = 1f;

		void Awake ()
		{
				sprite = GetComponent<UISprite> ();
		}

		void Start ()
		{
				if (sprite != null && sprite.type == UISprite.Type.Simple) {
						sprite.MakePixelPerfect ();
						sprite.width = Mathf.RoundToInt (sprite.width * scale);
						sprite.height = Mathf.RoundToInt (sprite.height * scale);
				}
		}

	
}
