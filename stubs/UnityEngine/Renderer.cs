// Stand-in for UnityEngine.Renderer: visibility switch, materials and world bounds (no drawing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { m_Materials = new Material[] { value }; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }

        // Unity gives the renderer its own copy of the material on first use.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0 || m_Materials[0] == null)
                {
                    return null;
                }
                if (!m_Materials[0].isInstance)
                {
                    m_Materials[0] = new Material(m_Materials[0]);
                    m_Materials[0].isInstance = true;
                }
                return m_Materials[0];
            }
            set { sharedMaterial = value; }
        }

        // The drawn mesh's box in world space (a point at the object when there is no mesh).
        public Bounds bounds
        {
            get
            {
                Mesh mesh = DrawnMesh();
                if (mesh == null)
                {
                    return new Bounds(transform.position, Vector3.zero);
                }
                Bounds local = mesh.bounds;
                Bounds b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
                Vector3 lo = local.min;
                Vector3 hi = local.max;
                for (int i = 1; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                }
                return b;
            }
        }

        internal virtual Mesh DrawnMesh()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null ? f.sharedMesh : null;
        }
    }
}
