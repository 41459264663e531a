// Stand-in for NGUI's UILabel: a text widget (the text is kept for the Launcher's screen, not drawn).
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
    }

    [SerializeField] private string mText = string.Empty;

    public Font trueTypeFont;
    public UIFont bitmapFont;
    public FontStyle fontStyle = FontStyle.Normal;
    public Effect effectStyle = Effect.None;
    public int spacingX;
    public int spacingY;

    public string text
    {
        get { return mText; }
        set { mText = value ?? string.Empty; }
    }
}
