// Stand-in for UnityEngine.Mesh: vertex and colour arrays (copied in and out, as Unity does).
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Color[] m_Colors = new Color[0];
        Bounds m_Bounds;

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
            // A colour array whose length differs from the vertex count is kept in this stub,
            // whereas Unity rejects it with an error.
            set { m_Colors = (Color[])value.Clone(); }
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
    }
}
