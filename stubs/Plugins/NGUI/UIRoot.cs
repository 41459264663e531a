// Stand-in for NGUI's UIRoot: the top of a UI, scaled so the UI is activeHeight units high.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        PixelPerfect,
        FixedSize,
    }

    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>
    /// Pixel-perfect follows the screen height within the limits; the fixed styles keep manualHeight
    /// (this is a phone, so FixedSizeOnMobiles too).
    /// </summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle != Scaling.PixelPerfect)
                return manualHeight;
            return Mathf.Clamp(Mathf.Max(2, Screen.height), minimumHeight, maximumHeight);
        }
    }

    protected void Start()
    {
        Update();
    }

    protected void Update()
    {
        float size = 2f / activeHeight;
        transform.localScale = new Vector3(size, size, size);
    }
}
