// Stand-in for UnityEngine.MeshFilter: holds the mesh a MeshRenderer draws.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // Unity makes the filter's own copy on first use.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                }
                else if (!m_Mesh.isInstance)
                {
                    m_Mesh = m_Mesh.Copy();
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}
