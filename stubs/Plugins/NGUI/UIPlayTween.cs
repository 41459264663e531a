// Stand-in for NGUI's UIPlayTween: plays the tweens of one group on a target (on click or by code) and reports when all are done.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    /// <summary>
    /// Object whose tweens play; this object when none.
    /// </summary>
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    public Trigger trigger = Trigger.OnClick;
    public Direction playDirection = Direction.Forward;
    public bool resetOnPlay = false;
    public bool resetIfDisabled = false;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public bool includeChildren = false;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private int mActive = 0;

    protected void Awake()
    {
        if (tweenTarget == null)
            tweenTarget = gameObject;
    }

    protected void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
            Play(true);
    }

    /// <summary>
    /// Plays the group's tweens on the target forward (or back); a disabled target is only
    /// played when ifDisabledOnPlay says EnableThenPlay.
    /// </summary>
    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!NGUITools.GetActive(go))
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
                return;
            NGUITools.SetActive(go, true);
        }

        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        if (playDirection == Direction.Reverse)
            forward = !forward;
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup)
                continue;
            ++mActive;
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            if (playDirection == Direction.Toggle)
            {
                tw.Toggle();
                continue;
            }
            if (resetOnPlay || (resetIfDisabled && !tw.enabled))
            {
                tw.Play(forward);
                tw.ResetToBeginning();
            }
            tw.Play(forward);
        }
        if (mActive == 0 && disableWhenFinished != DisableCondition.DoNotDisable)
            NGUITools.SetActive(go, false);
    }

    /// <summary>
    /// When the last tween ends: hides the target if so set for that direction, then runs onFinished.
    /// </summary>
    private void OnFinished()
    {
        if (--mActive != 0)
            return;
        UITweener tw = UITweener.current;
        if (tw != null && disableWhenFinished != DisableCondition.DoNotDisable && (int)tw.direction == (int)disableWhenFinished)
            NGUITools.SetActive(tweenTarget == null ? gameObject : tweenTarget, false);
        EventDelegate.Execute(onFinished);
    }
}
