// Stands in for EZ GUI's SpriteText (bitmap-font text): its text and colour, nothing drawn.
using UnityEngine;

namespace EZGUI
{
    public class SpriteText : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        public Color Color
        {
            get { return color; }
            set { SetColor(value); }
        }

        public void SetColor(Color c)
        {
            color = c;
        }
    }
}
