/*
 * A highlight sprite that blinks while it works: SetWork(true) shows it and keeps fading it down
 * and up, SetWork(false) hides it again.
 */
using UnityEngine;

public class TwinkleSprite : MonoBehaviour
{
    public float speed = 2f;

    private PackedSprite sprite;
    private Color color;
    private bool working;
    private float alpha = 1f;
    private float step;

    void Awake()
    {
        sprite = GetComponent<PackedSprite>();
        color = sprite.Color;
        sprite.Hide(true);
    }

    public void SetWork(bool _work)
    {
        working = _work;
        alpha = 1f;
        step = -speed;
        color.a = alpha;
        sprite.SetColor(color);
        sprite.Hide(!_work);
    }

    void Update()
    {
        if (!working)
        {
            return;
        }
        alpha += step * Time.deltaTime;
        if (alpha <= 0.1f)
        {
            alpha = 0.1f;
            step = speed;
        }
        else if (alpha >= 1f)
        {
            alpha = 1f;
            step = -speed;
        }
        color.a = alpha;
        sprite.SetColor(color);
    }
}
