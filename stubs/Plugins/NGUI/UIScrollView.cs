// Stand-in for NGUI's UIScrollView: content moved inside a clipped panel (no scroll bars drawn here).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    private UIPanel mPanel;
    private bool mCalculatedBounds;
    private Bounds mBounds;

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
    /// Box around the widgets under the scroll view, in its own space.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = new Bounds(Vector3.zero, Vector3.zero);
                bool first = true;
                foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
                {
                    Vector3 c = transform.InverseTransformPoint(w.transform.position);
                    Bounds b = new Bounds(c, new Vector3(w.width, w.height, 0f));
                    if (first)
                        mBounds = b;
                    else
                        mBounds.Encapsulate(b);
                    first = false;
                }
            }
            return mBounds;
        }
    }

    /// <summary>
    /// The content changed: the bounds are found again when next asked for.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds)
    {
        if (recalculateBounds)
            mCalculatedBounds = false;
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
