// Stand-in for UnityEngine.Collider: a shape whose world bounds ray casts test (no simulation).
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;

        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // World-space box around the shape.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!bounds.IntersectRay(ray, out d) || d > distance)
            {
                return false;
            }
            hitInfo.m_Collider = this;
            hitInfo.m_Distance = d;
            hitInfo.m_Point = ray.GetPoint(d);
            return true;
        }

        // World bounds of a local box (center, size) under the transform.
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 half = Vector3.Scale(size, t.lossyScale) * 0.5f;
            Quaternion q = t.rotation;
            Vector3 ax = q * new Vector3(half.x, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, half.y, 0f);
            Vector3 az = q * new Vector3(0f, 0f, half.z);
            Vector3 ext = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
            b.extents = ext;
            return b;
        }
    }
}
