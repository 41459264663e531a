// Stand-in for UnityEngine.MeshRenderer: draws the MeshFilter's mesh (no drawing here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
