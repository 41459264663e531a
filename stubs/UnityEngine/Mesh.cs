// Stand-in for UnityEngine.Mesh: vertex, colour, uv and triangle arrays (copied in and out, as Unity does).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Color[] m_Colors = new Color[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        Bounds m_Bounds;
        internal bool isInstance;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = (Color[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            m_Bounds = b;
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Colors = new Color[0];
            m_Uv = new Vector2[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
        }

        internal Mesh Copy()
        {
            Mesh m = new Mesh();
            m.name = name;
            m.m_Vertices = m_Vertices;
            m.m_Colors = m_Colors;
            m.m_Uv = m_Uv;
            m.m_Triangles = m_Triangles;
            m.m_Bounds = m_Bounds;
            m.isInstance = true;
            return m;
        }
    }
}
