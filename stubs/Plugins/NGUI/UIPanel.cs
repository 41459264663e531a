// Stand-in for NGUI's UIPanel: the widgets under it are drawn inside its clip region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

    /// <summary>
    /// Clip rectangle in the panel's space: centre x, y and size z, w.
    /// </summary>
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    /// <summary>
    /// How far the clip region is moved by scrolling (the panel moves the other way).
    /// </summary>
    public Vector2 clipOffset;

    /// <summary>
    /// Centre of what the panel shows, in world space.
    /// </summary>
    public Vector3 worldCenter
    {
        get { return transform.TransformPoint(new Vector3(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, 0f)); }
    }
}
