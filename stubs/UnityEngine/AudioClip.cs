// Stand-in for UnityEngine.AudioClip: a named sound of some length (no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Seconds; placeholder clips last 1 s.
        public float length
        {
            get { return 1f; }
        }
    }
}
