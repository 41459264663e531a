// Stands in for EZ GUI's SimpleSprite (a single-image sprite): size, pixel size and colour; it
// builds no mesh because nothing is drawn.
using UnityEngine;

namespace EZGUI
{
    public class SimpleSprite : SpriteRoot
    {
        public int pixelWidth;
        public int pixelHeight;

        public void SetPixelDimensions(int w, int h)
        {
            pixelWidth = w;
            pixelHeight = h;
        }

        void Awake()
        {
            // EZ GUI builds the sprite's mesh here; there is no mesh in the stand-in.
        }

        public void Start()
        {
            // EZ GUI rebuilds the mesh from width, height and the pixel size here; nothing to draw.
        }
    }
}
