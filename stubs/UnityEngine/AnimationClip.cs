// Stand-in for UnityEngine.AnimationClip: a named clip with a length (no curves).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        float m_Length = 1f;

        public WrapMode wrapMode = WrapMode.Default;

        // Placeholder clips last 1 s unless made with another length.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        public float length
        {
            get { return m_Length; }
        }
    }
}
