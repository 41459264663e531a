// Stand-in for NGUI's UIPlayAnimation: plays an Animation (on click or by code) and reports when it stops.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayAnimation : MonoBehaviour
{
    /// <summary>
    /// The animation; the first one on this object or below when none.
    /// </summary>
    public Animation target;
    public string clipName;
    public Trigger trigger = Trigger.OnClick;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private Animation mPlaying;
    private bool mForward;

    protected void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
            Play(true);
    }

    /// <summary>
    /// Starts the clip; the stand-in Animation plays clips forward only, so forward only tells
    /// which way counts for disableWhenFinished.
    /// </summary>
    public void Play(bool forward)
    {
        Animation anim = target != null ? target : GetComponentInChildren<Animation>();
        if (anim == null)
            return;
        if (!NGUITools.GetActive(anim.gameObject))
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
                return;
            NGUITools.SetActive(anim.gameObject, true);
        }
        if (string.IsNullOrEmpty(clipName))
            anim.Play();
        else
            anim.Play(clipName);
        mPlaying = anim;
        mForward = forward;
    }

    protected void Update()
    {
        if (mPlaying == null || mPlaying.isPlaying)
            return;
        GameObject go = mPlaying.gameObject;
        mPlaying = null;
        if ((int)disableWhenFinished == (mForward ? 1 : -1))
            NGUITools.SetActive(go, false);
        EventDelegate.Execute(onFinished);
    }
}
