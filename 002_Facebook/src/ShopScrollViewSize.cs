/*
 * At start, sets a soft clip on the panel, 400 high and 50 units below centre, as wide as the
 * screen in UI units less 25.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShopScrollViewSize : MonoBehaviour
{
	private UIRoot root;

	private UIPanel panel;

	private void Start()
	{
		this.panel = base.GetComponent<UIPanel>();
		this.root = NGUITools.FindInParents<UIRoot>(base.gameObject);
		if (this.panel != null)
		{
			this.panel.clipping = UIDrawCall.Clipping.SoftClip;
			// The screen width converted to UI units. With activeHeight 640 on a 1280×720 screen,
			// 640/720·1280 ≈ 1137.8, which rounds to 1138, so the clip width is 1113.
			float num = (float)this.root.activeHeight / (float)Screen.height * (float)Screen.width;
			this.panel.baseClipRegion = new Vector4(0f, -50f, (float)(Mathf.RoundToInt(num) - 25), 400f);
		}
	}
}
