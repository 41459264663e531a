// Stands in for EZ GUI's PackedSprite (SpriteManager 2 atlas sprite with frame animations): keeps
// which animation it was last told to play; nothing is drawn.
using UnityEngine;

public class PackedSprite : SpriteRoot
{
    /// <summary>The animation last played, by name or by index.</summary>
    public string playingAnim;

    public void PlayAnim(string name)
    {
        playingAnim = name;
    }

    public void PlayAnim(int index)
    {
        playingAnim = index.ToString();
    }
}
