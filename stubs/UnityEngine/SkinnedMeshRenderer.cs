// Stand-in for UnityEngine.SkinnedMeshRenderer: a renderer holding its own mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        internal override Mesh DrawnMesh()
        {
            return sharedMesh;
        }
    }
}
