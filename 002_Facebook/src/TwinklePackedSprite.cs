/*
 * A one-shot flash for a PackedSprite. Each Twinkle call made while idle fades alpha from its
 * current value down to 0.1 and back up to 1 at 2 per second, about 0.9 s in total, and then
 * stops. Calls made during a flash are ignored because Twinkle only starts from state none.
 * Nothing starts it automatically, and every step writes the color.
 */
using UnityEngine;

public class TwinklePackedSprite : MonoBehaviour
{
    PackedSprite sprite;

    enum State
    {
        none,
        lighting,
        darking,
    }

    Color co;

    float a = 1; //alpha

    State curState = State.darking;

    float speed = 2;

    void Awake()
    {
        sprite = GetComponent<PackedSprite>();

        co = sprite.Color;
        curState = State.none;
    }

    void Update()
    {
        if (curState == State.lighting)
        {
            if (a < 1)
            {

                a += Time.deltaTime * speed;
            }
            else
            {
                a = 1;
                // Returning to none ends the flash and lets the next Twinkle call start another.
                curState = State.none;
            }

            ApplyColor();
        }
        else if (curState == State.darking)
        {
            if (a > 0.1f)
            {
                a -= Time.deltaTime * speed;
            }
            else
            {
                a = 0.1f;
                curState = State.lighting;
            }
            ApplyColor();
        }
    }

    void ApplyColor()
    {
        co.a = a;
        sprite.SetColor(co);
    }


    public void Twinkle()
    {
        if (curState == State.none)
        {
            curState = State.darking;
        }
    }
}
