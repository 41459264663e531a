// Stand-in for UnityEngine.Rigidbody: a marker component (no physics simulation here).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
