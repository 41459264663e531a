/*
 * Forwards Play to an NGUI UIPlayTween taken from the same object when none is assigned. On its
 * first enable, which can also happen in the editor, it waits one frame and then marks the tween
 * target's parent as changed for NGUI.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class PageTween : MonoBehaviour
{
    public UIPlayTween playTween;

    void Awake()
    {
        if (playTween == null)
        {
            playTween = GetComponent<UIPlayTween>();
        }
    }

    public void Play(bool forward)
    {
        if (playTween != null)
        {
            playTween.Play(forward);
        }
    }

    bool first = true;
    void OnEnable()
    {
        if (first)
        {
            StartCoroutine(UpdateRect());
            first = false;
        }
    }
    
    IEnumerator UpdateRect()
    {
        yield return null;

        if (playTween != null && playTween.tweenTarget != null)
        {
            NGUITools.MarkParentAsChanged(playTween.tweenTarget);
        }
    }
}
