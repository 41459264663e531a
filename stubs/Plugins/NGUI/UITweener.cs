// Stand-in for NGUI's UITweener: base of the tweens, playing a 0..1 factor over time (real time by default, as NGUI).
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>
    /// The tween whose onFinished is running, null otherwise.
    /// </summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>
    /// UIPlayTween plays only the tweens of its group.
    /// </summary>
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mStartTime;
    private float mLastReal = -1f;
    private float mFactor;
    private float mSign = 1f;

    public Direction direction
    {
        get { return mSign < 0f ? Direction.Reverse : Direction.Forward; }
    }

    protected void Start()
    {
        Update();
    }

    protected void Update()
    {
        float real = Time.realtimeSinceStartup;
        float delta = ignoreTimeScale ? (mLastReal < 0f ? 0f : real - mLastReal) : Time.deltaTime;
        float time = ignoreTimeScale ? real : Time.time;
        mLastReal = real;

        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime)
            return;

        mFactor += duration > 0f ? mSign * delta / duration : mSign * 1000f;
        if (style == Style.Loop)
        {
            if (mFactor > 1f)
                mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mSign = -mSign;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mSign = -mSign;
            }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f || duration == 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
        else if (method == Method.EaseOut)
            val = Mathf.Sin(0.5f * Mathf.PI * val);
        else if (method == Method.EaseInOut)
            val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
        OnUpdate(val, isFinished);
    }

    /// <summary>
    /// Plays from where the tween stands, toward the end (forward) or the start.
    /// </summary>
    public void Play(bool forward)
    {
        mSign = forward ? 1f : -1f;
        mLastReal = Time.realtimeSinceStartup;
        enabled = true;
    }

    /// <summary>
    /// Back to the start of the current direction, with the delay to wait again.
    /// </summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mSign < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Toggle()
    {
        Play(mSign < 0f);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
