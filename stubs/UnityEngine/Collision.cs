// Stand-ins for UnityEngine.Collision and ContactPoint (what OnCollisionEnter receives).
namespace UnityEngine
{
    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }
}
