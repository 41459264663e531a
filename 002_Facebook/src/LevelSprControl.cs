/*
 * The level badge on a unit: shows the frame of its owner's level (frame 0 for level 1) and keeps
 * it up to date when a pooled unit comes back with another level. The unit's fading leaves this
 * sprite alone.
 */
using UnityEngine;

namespace ConfigDeal
{
    public class LevelSprControl : MonoBehaviour
    {
        private PackedSprite spr;
        private BasicUnit owner;
        private int shownLevel = -1;

        void Awake()
        {
            spr = GetComponent<PackedSprite>();
            Transform t = transform.parent;
            while (t != null && owner == null)
            {
                owner = t.GetComponent<BasicUnit>();
                t = t.parent;
            }
        }

        void Update()
        {
            if (owner == null || owner.Level == shownLevel)
            {
                return;
            }
            shownLevel = owner.Level;
            spr.PlayAnim(Mathf.Max(shownLevel - 1, 0));
        }
    }
}
