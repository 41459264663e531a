// Stand-in for UnityEngine.Physics: ray casts against the world bounds of enabled colliders (no simulation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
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
            // Unity's RaycastAll returns its hits in no set order, but this stub sorts them
            // nearest first, so code that leans on the order here may not get it in Unity.
            hits.Sort(delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            return hits.ToArray();
        }
    }
}
