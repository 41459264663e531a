// Stands in for SmoothMoves' BoneAnimation (2D bone animation component with Unity-Animation-like
// playback): plays, cross-fades, queues and stops named clips over simulated time with each clip's
// speed and wrap mode; bones are the child transforms. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    /// <summary>One clip of the animation data (inspector data): name, length, frame rate, wrap mode.</summary>
    [Serializable]
    public class AnimationClipSM
    {
        public string animationName;
        public float length;
        public float fps = 30f;
        public WrapMode wrapMode = WrapMode.Default;
    }

    public class BoneAnimation : MonoBehaviour, IEnumerable
    {
        /// <summary>The clips of this animation, as its animation data lists them.</summary>
        public List<AnimationClipSM> clips = new List<AnimationClipSM>();

        public bool playAutomatically = true;

        private List<AnimationStateSM> states;
        private string queued;
        private SkinnedMeshRenderer meshRenderer;
        private readonly HashSet<string> hiddenBones = new HashSet<string>();
        private readonly Dictionary<string, Color> boneColors = new Dictionary<string, Color>();

        /// <summary>Adds a clip to the animation data (what the editor's clip list holds).</summary>
        public void AddClip(string name, float length, float fps, WrapMode wrapMode)
        {
            AnimationClipSM clip = new AnimationClipSM();
            clip.animationName = name;
            clip.length = length;
            clip.fps = fps;
            clip.wrapMode = wrapMode;
            clips.Add(clip);
            states = null;
        }

        // Each instance (and each copy made by Instantiate) makes its own playing states.
        private List<AnimationStateSM> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationStateSM>();
                    foreach (AnimationClipSM clip in clips)
                    {
                        states.Add(new AnimationStateSM(clip));
                    }
                }
                return states;
            }
        }

        void Start()
        {
            if (playAutomatically && States.Count > 0)
            {
                Play(0);
            }
        }

        public AnimationStateSM this[string name]
        {
            get
            {
                foreach (AnimationStateSM state in States)
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return States.GetEnumerator();
        }

        /// <summary>Setting it sets the wrap mode of every clip.</summary>
        public WrapMode wrapMode
        {
            set
            {
                foreach (AnimationStateSM state in States)
                {
                    state.wrapMode = value;
                }
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationStateSM state in States)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public bool AnimationClipExists(string name)
        {
            return this[name] != null;
        }

        public bool IsPlaying(string name)
        {
            AnimationStateSM state = this[name];
            return state != null && state.enabled;
        }

        /// <summary>Plays the clip alone; a clip already playing is not rewound.</summary>
        public bool Play(string name)
        {
            return Play(name, PlayMode.StopAll);
        }

        public bool Play(string name, PlayMode mode)
        {
            AnimationStateSM target = this[name];
            if (target == null)
            {
                return false;
            }
            foreach (AnimationStateSM state in States)
            {
                if (state != target)
                {
                    state.Stop();
                }
            }
            target.enabled = true;
            return true;
        }

        public bool Play(int index)
        {
            if (index < 0 || index >= States.Count)
            {
                return false;
            }
            return Play(States[index].name);
        }

        /// <summary>The blend is not simulated: the clip takes over at once.</summary>
        public void CrossFade(string name)
        {
            Play(name);
        }

        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        /// <summary>Plays the clip once every clip now playing has stopped.</summary>
        public void CrossFadeQueued(string name)
        {
            if (!isPlaying)
            {
                Play(name);
            }
            else
            {
                queued = name;
            }
        }

        public void Stop()
        {
            foreach (AnimationStateSM state in States)
            {
                state.Stop();
            }
            queued = null;
        }

        public void Stop(string name)
        {
            AnimationStateSM state = this[name];
            if (state != null)
            {
                state.Stop();
            }
        }

        void Update()
        {
            foreach (AnimationStateSM state in States)
            {
                state.Advance(Time.deltaTime);
            }
            if (queued != null && !isPlaying)
            {
                string next = queued;
                queued = null;
                Play(next);
            }
        }

        /// <summary>The bones: every transform under this one.</summary>
        public List<AnimationBone> mBoneSource
        {
            get
            {
                List<AnimationBone> bones = new List<AnimationBone>();
                foreach (Transform t in GetComponentsInChildren<Transform>())
                {
                    if (t != transform)
                    {
                        bones.Add(new AnimationBone(t.name));
                    }
                }
                return bones;
            }
        }

        public Transform GetBoneTransform(string boneName)
        {
            foreach (Transform t in GetComponentsInChildren<Transform>())
            {
                if (t != transform && t.name == boneName)
                {
                    return t;
                }
            }
            return null;
        }

        /// <summary>A bone's sprite sits on the bone's own transform here.</summary>
        public Transform GetSpriteTransform(string boneName)
        {
            return GetBoneTransform(boneName);
        }

        public void HideBone(string boneName, bool hide)
        {
            if (hide)
            {
                hiddenBones.Add(boneName);
            }
            else
            {
                hiddenBones.Remove(boneName);
            }
        }

        public void SetBoneColor(string boneName, Color color, float blendWeight)
        {
            boneColors[boneName] = Color.Lerp(Color.white, color, blendWeight);
        }

        /// <summary>The skinned mesh the bones are drawn with (made on first use).</summary>
        public SkinnedMeshRenderer mRenderer
        {
            get
            {
                if (meshRenderer == null)
                {
                    meshRenderer = GetComponent<SkinnedMeshRenderer>();
                    if (meshRenderer == null)
                    {
                        meshRenderer = gameObject.AddComponent<SkinnedMeshRenderer>();
                    }
                    if (meshRenderer.sharedMesh == null)
                    {
                        meshRenderer.sharedMesh = new Mesh();
                    }
                }
                return meshRenderer;
            }
        }
    }
}
