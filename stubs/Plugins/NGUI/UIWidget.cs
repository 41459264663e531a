// Stand-in for NGUI's UIWidget: the base of everything drawn (size, colour); nothing is drawn here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] private Color mColor = Color.white;
    [SerializeField] private int mWidth = 100;
    [SerializeField] private int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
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

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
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
