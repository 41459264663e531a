// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, by name.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
    }

    public string spriteName;
    public Type type = Type.Simple;
}
