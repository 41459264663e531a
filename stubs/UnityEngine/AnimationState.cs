// Stand-in for UnityEngine.AnimationState: one clip's play position, advanced by simulated time.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        readonly Animation m_Owner;
        readonly AnimationClip m_Clip;
        readonly string m_Name;
        bool m_Enabled;
        float m_Time;
        float m_Stamp;

        public float speed = 1f;
        public WrapMode wrapMode;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_Owner = owner;
            m_Clip = clip;
            m_Name = name;
            wrapMode = clip.wrapMode;
        }

        public string name
        {
            get { return m_Name; }
        }

        public float length
        {
            get { return m_Clip.length; }
        }

        /// <summary>
        /// Unlike Unity, which advances each state every frame, this stub moves time only when
        /// enabled or time is read. It adds the Time.time gained since the last read, scaled by
        /// speed.
        /// </summary>
        public bool enabled
        {
            get
            {
                Advance();
                return m_Enabled;
            }
            set
            {
                Advance();
                m_Enabled = value;
            }
        }

        public float time
        {
            get
            {
                Advance();
                return m_Time;
            }
            set
            {
                Advance();
                m_Time = value;
            }
        }

        // Brings time up to now; a non-looping clip stops and rewinds at its end (ClampForever holds).
        internal void Advance()
        {
            float now = Time.time;
            float dt = now - m_Stamp;
            m_Stamp = now;
            if (!m_Enabled || !m_Owner.enabled || !m_Owner.gameObject.activeInHierarchy)
            {
                return;
            }
            m_Time += dt * speed;
            WrapMode mode = wrapMode == WrapMode.Default ? m_Owner.wrapMode : wrapMode;
            if ((mode == WrapMode.Once || mode == WrapMode.Default) && (speed >= 0f ? m_Time >= length : m_Time <= 0f))
            {
                m_Enabled = false;
                m_Time = 0f;
            }
        }
    }
}
