// Stand-in for NGUI's UIWidget: the base of everything drawn (size, colour, depth); nothing is drawn here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color mColor = Color.white;
    [SerializeField] private int mWidth = 100;
    [SerializeField] private int mHeight = 100;
    [SerializeField] private int mDepth = 0;

    private UIPanel mPanel;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>
    /// The panel this widget is drawn by: the nearest one up the tree (found again after a move).
    /// </summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    public void ParentHasChanged()
    {
        mPanel = null;
    }

    /// <summary>
    /// Puts the widget on whole pixels: position rounded, scale rounded to whole numbers.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
        Vector3 ls = transform.localScale;
        transform.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
    }
}
