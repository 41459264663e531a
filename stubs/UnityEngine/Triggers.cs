// Not a Unity type: the trigger part of Unity's physics step. Overlapping collider bounds, one of them
// a trigger and one with a Rigidbody, get OnTriggerEnter/Stay/Exit(Collider) after FixedUpdate.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Triggers
    {
        static Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();

        internal static void Step()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col != null && col.enabled && !col.isDestroyed) all.Add(col);
                }
            }
            Bounds[] boxes = new Bounds[all.Count];
            bool[] moving = new bool[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                boxes[i] = all[i].bounds;
                moving[i] = all[i].GetComponentInParent<Rigidbody>() != null;
            }
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || !moving[i] && !moving[j] || a.gameObject == b.gameObject) continue;
                    // Only the axis-aligned bounds are compared, so sphere, capsule and mesh
                    // colliders count as overlapping wherever their boxes meet, unlike Unity,
                    // which tests the actual shapes.
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    now[Key(a, b)] = new Collider[] { a, b };
                }
            Dictionary<long, Collider[]> before = touching;
            touching = now;
            foreach (KeyValuePair<long, Collider[]> pair in now)
                Send(pair.Value, before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (KeyValuePair<long, Collider[]> pair in before)
            {
                if (now.ContainsKey(pair.Key)) continue;
                Collider a = pair.Value[0], b = pair.Value[1];
                if (Live(a) && Live(b)) Send(pair.Value, "OnTriggerExit");
            }
        }

        static bool Live(Collider c)
        {
            return c && c.enabled && c.gameObject.activeInHierarchy;
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        static void Send(Collider[] pair, string message)
        {
            if (Live(pair[0]) && Live(pair[1])) EngineHost.Message(pair[0].gameObject, message, pair[1]);
            if (Live(pair[0]) && Live(pair[1])) EngineHost.Message(pair[1].gameObject, message, pair[0]);
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }
}
