/*
 * Makes a fort window sprite pulse endlessly by swinging its alpha between 1 and 0.5 at 0.5 per
 * second, about one second each way. Awake caches the PackedSprite and its color and sets the
 * state to none, then Start switches it to darking. Update alternates between darking and
 * lighting, but writes the color only while the position is visible on the battlefield screen.
 */
using UnityEngine;

public class TwinkleFortWindow : MonoBehaviour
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

    /// <summary>
    /// The darking initialiser is overridden to none in Awake; Start sets darking again.
    /// </summary>
    State curState = State.darking;

    float speed = 0.5f;

    void Start()
    {
        Twinkle();
    }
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
                curState = State.darking;
            }

            ApplyColor();
        }
        else if (curState == State.darking)
        {
            // On reaching a bound, alpha is clamped there and the direction flips, so alpha never
            // leaves 0.5 to 1.
            if (a > 0.5f)
            {
                a -= Time.deltaTime * speed;
            }
            else
            {
                a = 0.5f;
                curState = State.lighting;
            }
            ApplyColor();
        }
    }

    void ApplyColor()
    {
        // Off-screen, alpha keeps changing without being applied, so the color catches up as soon
        // as the window is visible again.
        if (ScreenInformation.BattlefieldScreen.IsPointVisable(transform.position, 10))
        {
            co.a = a;
            sprite.SetColor(co);
        }
    }


    void Twinkle()
    {
        if (curState == State.none)
        {
            curState = State.darking;
        }
    }
}
