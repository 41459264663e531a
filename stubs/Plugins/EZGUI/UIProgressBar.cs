// Stands in for EZ GUI's UIProgressBar: a 0..1 value and hiding; nothing drawn.
using UnityEngine;

namespace EZGUI
{
    public class UIProgressBar : SpriteRoot
    {
        private float value;

        public float Value
        {
            get { return value; }
            set { this.value = Mathf.Clamp01(value); }
        }
    }
}
