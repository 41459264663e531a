// Stand-in for UnityEngine.Physics: ray casts against the world bounds of enabled colliders (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        // Trigger pairs overlapping at the last step, by pair key.
        static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();

        public static bool Raycast(Vector3 origin, Vector3 direction)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
        }

        public static bool Raycast(Ray ray)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, distance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
        }

        // The nearest hit along the ray within distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
            hitInfo = new RaycastHit();
            if (hits.Length == 0)
            {
                return false;
            }
            hitInfo = hits[0];
            return true;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            return RaycastAll(ray, distance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            return RaycastAll(new Ray(origin, direction), distance, layerMask);
        }

        // Every hit, nearest first.
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Raycast(ray, out hit, distance))
                {
                    hits.Add(hit);
                }
            }
            hits.Sort(delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            return hits.ToArray();
        }
    
        // Non-Unity: the trigger part of a physics step, to run once per fixed step. Sends
        // OnTriggerEnter/Stay/Exit(Collider other) to both objects of each pair of enabled colliders
        // whose bounds overlap, where one is a trigger and one has a Rigidbody (Unity's rule).
        public static void SimulateTriggers()
        {
            List<Collider> all = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled)
                {
                    all.Add(c);
                }
            }
            Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < all.Count; i++)
            {
                Collider a = all[i];
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || !(HasBody(a) || HasBody(b)) || !a.bounds.Intersects(b.bounds))
                    {
                        continue;
                    }
                    long key = PairKey(a, b);
                    now[key] = new Collider[] { a, b };
                    if (!s_Touching.ContainsKey(key))
                    {
                        entered.Add(now[key]);
                    }
                }
            }
            Dictionary<long, Collider[]> before = s_Touching;
            s_Touching = now;
            foreach (KeyValuePair<long, Collider[]> p in before)
            {
                if (!now.ContainsKey(p.Key))
                {
                    Send(p.Value, "OnTriggerExit");
                }
                else
                {
                    Send(p.Value, "OnTriggerStay");
                }
            }
            foreach (Collider[] p in entered)
            {
                Send(p, "OnTriggerEnter");
            }
        }

        static bool HasBody(Collider c)
        {
            return c.GetComponentInParent<Rigidbody>() != null;
        }

        static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        // A destroyed, disabled or inactive side ends the pair without messages, as in Unity.
        static void Send(Collider[] pair, string message)
        {
            Collider a = pair[0];
            Collider b = pair[1];
            if (a != null && b != null && a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
            {
                a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
                if (b != null && a != null)
                {
                    b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}
