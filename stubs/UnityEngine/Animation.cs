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

        // The state of that name; a missing clip stands for a 1 s placeholder of the art.
        public AnimationState this[string name]
        {
            get { return GetState(name); }
        }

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

        public bool IsPlaying(string name)
        {
            AnimationState s = Find(name);
            return s != null && s.enabled;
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

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = Find(name);
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(this, clip, newName));
        }

        public int GetClipCount()
        {
            return m_States.Count;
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
                AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip(name, 1f);
                s = new AnimationState(this, c, name);
                m_States.Add(s);
            }
            return s;
        }
    }
}
