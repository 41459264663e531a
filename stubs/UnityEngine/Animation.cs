// Stand-in for UnityEngine.Animation (legacy): named states played over simulated time (no posing).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip;
        public WrapMode wrapMode = WrapMode.Default;

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (clip == null)
            {
                return false;
            }
            return Play(clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // Stops the others (one layer here) and plays from where the state is (0 unless set).
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = GetState(animation);
            foreach (AnimationState s in m_States)
            {
                if (s != target)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            target.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_States.ToArray().GetEnumerator();
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        AnimationState GetState(string name)
        {
            AnimationState s = Find(name);
            if (s == null)
            {
                // An unknown name gets a new one-second state and Play returns true, while Unity
                // returns false when it cannot find the state.
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip(name, 1f);
                s = new AnimationState(this, c, name);
                m_States.Add(s);
            }
            return s;
        }
    }
}
