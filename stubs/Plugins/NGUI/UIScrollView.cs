// Stand-in for NGUI's UIScrollView: content moved inside a clipped panel (no scroll bars drawn here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>
    /// The content changed; no bounds are kept here to find again.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    /// <summary>
    /// Moves the content by relative; the clip region moves back so the panel's view stays put.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            panel.clipOffset = co;
        }
    }
}
