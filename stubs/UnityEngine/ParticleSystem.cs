// Stand-in for UnityEngine.ParticleSystem (Shuriken): play state over simulated time (no particles drawn).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        float m_Start;

        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;
        public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;

        // Seconds into the cycle.
        public float time
        {
            get
            {
                if (!m_Playing)
                {
                    return 0f;
                }
                float t = Time.time - m_Start;
                return loop ? Mathf.Repeat(t, duration) : Mathf.Min(t, duration);
            }
            set { m_Start = Time.time - value; }
        }

        // Emitting, or its last particles still alive.
        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.time - m_Start < duration + startLifetime); }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (!isPlaying)
            {
                m_Start = Time.time;
            }
            m_Playing = true;
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    if (p != this)
                    {
                        p.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                {
                    if (p != this)
                    {
                        p.Stop(false);
                    }
                }
            }
        }

        // Removes the live particles (none are simulated here); emission state stays.
        public void Clear()
        {
        }
    }
}
