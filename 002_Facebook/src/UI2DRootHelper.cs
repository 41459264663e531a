/*
 * On wake, forces the attached UIRoot to fixed-size scaling with a 640-pixel design height.
 */
using UnityEngine;

[ExecuteInEditMode ]
public class UI2DRootHelper : MonoBehaviour
{

		private UIRoot root;
	
		// Use this for initialization
		void Awake ()
		{
				this.root = GetComponent<UIRoot> ();
				this.root.scalingStyle = UIRoot.Scaling.FixedSize;
				this.root.manualHeight = 640;

	}

}
