// Stands in for SmoothMoves' AnimationStateSM (the playing state of one clip, like Unity's
// AnimationState): time, speed and wrap mode, advanced by BoneAnimation each frame.
using UnityEngine;

namespace SmoothMoves
{
    public class AnimationStateSM
    {
        private readonly AnimationClipSM clip;

        public float time;
        public float speed = 1f;
        public WrapMode wrapMode;
        public bool enabled;

        public AnimationStateSM(AnimationClipSM clip)
        {
            this.clip = clip;
            wrapMode = clip.wrapMode;
        }

        public string name
        {
            get { return clip.animationName; }
        }

        public float length
        {
            get { return clip.length; }
        }

        public float fps
        {
            get { return clip.fps; }
        }

        internal void Stop()
        {
            enabled = false;
            time = 0f;
        }

        /// <summary>
        /// Loop wraps round; ClampForever holds the end and keeps playing; Once/Default stop and
        /// rewind at the end (the start when the speed is negative).
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (!enabled)
            {
                return;
            }
            time += deltaTime * speed;
            if (wrapMode == WrapMode.Loop)
            {
                if (length > 0f)
                {
                    time = time % length;
                    if (time < 0f)
                    {
                        time += length;
                    }
                }
            }
            else if (wrapMode == WrapMode.ClampForever)
            {
                time = Mathf.Clamp(time, 0f, length);
            }
            else if ((speed >= 0f && time >= length) || (speed < 0f && time <= 0f))
            {
                Stop();
            }
        }
    }
}
