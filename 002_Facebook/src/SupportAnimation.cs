/*
 * Animates a ring sprite. Play sizes the ring, grows it from zero scale while fading it in, then
 * Twinkle pulses its alpha for the given time and finally fades it out. The height-to-width ratio
 * taken in Awake keeps the sprite's proportions whenever Play resizes it.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using EZGUI;
public class SupportAnimation : MonoBehaviour
{
    private float hw;
    private SimpleSprite ps;
    private float outRingGrowTime = 0.5f;

    private void Awake()
    {
        // Stays invisible, by scale, until Play grows it.
        base.transform.localScale = Vector3.zero;
        this.ps = base.GetComponent<SimpleSprite>();
        this.hw = this.ps.height / this.ps.width;
    }

    private void ChangeAlpha( float alpha)
    {
        Color color = this.ps.color;
        color.a = alpha;
        this.ps.SetColor(color);
    }

    private void OnDestroy()
    {
    }

    public void Play(float startSize, float time)
    {
        // Stops tweens left on this object so a repeated Play does not run against the last call's
        // tweens.
        iTween.Stop(base.gameObject);
        base.StopAllCoroutines();
        // Width is startSize × 10: a startSize of 5 gives width 50 and height 50 × hw.
        startSize *= 10f;
        this.ps.width = startSize;
        this.ps.height = startSize * this.hw;
        Color color = this.ps.color;
        color.a = 0f;
        this.ps.SetColor(color);
        base.transform.localScale = Vector3.zero;
        base.StartCoroutine(this.Twinkle(time));
        iTween.ScaleTo(base.gameObject, Vector3.one, this.outRingGrowTime);
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[] { "from", 0f, "to", 1f, "time", this.outRingGrowTime, "onupdate", "ChangeAlpha", "onupdatetarget", base.gameObject, "looptype", iTween.LoopType.none }));
    }

    private void Start()
    {
    }

    /// <summary>
    /// Pulses alpha between 1 and 0.5, each half-swing taking 0.3 s. The swing slows to 0.6 s in
    /// the last 30% of _time, which is the last 1.5 s when _time is 5. Afterwards, each frame alpha
    /// moves toward zero by a fraction of 2 × deltaTime.
    /// </summary>
    private IEnumerator Twinkle(float _time)
    {
        yield return new WaitForSeconds(this.outRingGrowTime);
        float oriTime = _time;
        float changeTime = 0.3f;
        float curChangeTime = 0f;
        bool addA = false;
        float weekAlpha = 0.5f;
        float fullAlpha = 1f;
        while (_time > 0f)
        {
            _time -= Time.deltaTime;
            if (_time < (oriTime * 0.3f))
            {
                changeTime = 0.6f;
            }
            if (curChangeTime < changeTime)
            {
                float alpha = 0f;
                if (addA)
                {
                    alpha = Mathf.Lerp(weekAlpha, fullAlpha, curChangeTime / changeTime);
                }
                else
                {
                    alpha = Mathf.Lerp(fullAlpha, weekAlpha, curChangeTime / changeTime);
                }
                this.ChangeAlpha(alpha);
                curChangeTime += Time.deltaTime;
            }
            else
            {
                addA = !addA;
                curChangeTime = 0f;
            }
            yield return null;
        }

        Color col = this.ps.color;
        float fadeTime = 1f;
        while (col.a > 0f)
        {
            col.a = Mathf.Lerp(this.ps.color.a, 0f, Time.deltaTime * 2f);
            this.ps.SetColor(col);
            fadeTime -= Time.deltaTime;
            yield return null;
        }
    }

    private void Update()
    {
    }
}
