// Stands in for EZ GUI's SpriteRoot (base of its sprites and controls): colour, size and hiding.
// Nothing is drawn; hiding turns the object's renderer off, as EZ GUI does.
using UnityEngine;

public abstract class SpriteRoot : MonoBehaviour
{
    public Color color = Color.white;
    public float width;
    public float height;

    private bool hidden;

    public Color Color
    {
        get { return color; }
        set { SetColor(value); }
    }

    public virtual void SetColor(Color c)
    {
        color = c;
    }

    public virtual void SetSize(float w, float h)
    {
        width = w;
        height = h;
    }

    public virtual void Hide(bool tf)
    {
        hidden = tf;
        Renderer r = GetComponent<Renderer>();
        if (r != null)
        {
            r.enabled = !tf;
        }
    }

    public bool IsHidden()
    {
        return hidden;
    }
}
