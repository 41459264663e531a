/*
 * Fills a pooled popup with only the resource counts above zero and floats it upward by distance
 * using a position tween; OnFinished returns it to the pool.
 */
using UnityEngine;

public class PopGoldAndIron : MonoBehaviour {
    public GameObject goldObj;
    public GameObject ironObj;
    public GameObject silverObj;

    public UILabel goldText;
    public UILabel ironText;
    public UILabel silverText;
    public UIPlayTween playTween;
    public TweenPosition tweenPosition;
    public float distance = 100;

    public void Init(int gold, int silver, int iron) {
        // All three rows are hidden first so a reused pooled object shows no counts left over from
        // its last use.
        NGUITools.SetActive(goldObj, false);
        NGUITools.SetActive(ironObj, false);
        NGUITools.SetActive(silverObj, false);
        if(gold > 0) {
            NGUITools.SetActive(goldObj, true);
            goldText.text = gold.ToString();
        }

        if(iron > 0) {
            NGUITools.SetActive(ironObj, true);
            ironText.text = iron.ToString();
        }

        if (silver > 0) {
            NGUITools.SetActive(silverObj, true);
            silverText.text = silver.ToString();
        }

        playTween.resetOnPlay = true;
        // The tween starts from the current position each time, so every reuse rises from wherever
        // PopButton placed it.
        tweenPosition.from = transform.localPosition;
        tweenPosition.to = tweenPosition.from + Vector3.up * distance;
        playTween.Play(true);
    }

    public void OnFinished() {
        ObjectPoolManager.destroyPooled(gameObject);
    }
}
