// Stand-in for UnityEngine.AudioSource: play state over simulated time (no sound).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Start;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float maxDistance = 500f;

        // True after Play until the clip's length has passed (for ever when looping), or Stop.
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null)
                {
                    return false;
                }
                return loop || Time.realtimeSinceStartup - m_Start < clip.length;
            }
        }

        public void Play()
        {
            m_Start = Time.realtimeSinceStartup;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
