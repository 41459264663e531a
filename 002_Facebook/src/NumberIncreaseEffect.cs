/*
 * Animates a SpriteText counting from one integer to another over a set time, then runs a callback
 * and removes itself. Each static entry reuses or adds the component on the text's GameObject.
 * InitAdd shows the start value and computes a per-second step, and StartIncreaseDelay schedules
 * the start after a delay. Update then advances the value each frame, and CompletedEffect snaps to
 * the end value.
 */
using UnityEngine;
using System;
using EZGUI;

public class NumberIncreaseEffect:MonoBehaviour
{
    SpriteText spriteText;
    float sustainTime;

    int fromValue;
    int addValue;
    Action increaseComplated;

    float addStep;
    bool isIncreasing;
    float curValue;
    float endValue;
    float delay;

    void InitAdd(SpriteText _spriteText, int _fromValue, int _addValue, float _sustainTime, float _delay)
    {
        spriteText = _spriteText;
        sustainTime = _sustainTime;
        fromValue = _fromValue;
        addValue = _addValue;
        isIncreasing = false;
        delay = _delay;
        if (sustainTime!=0f)
        {
            // The step is measured in units per second, so the count finishes in sustainTime
            // seconds; for example, adding 50 over 2 s gives 25 per second.
            addStep = addValue / sustainTime;
        }
        else
        {
            // With zero duration, the huge step makes the first Update reach the end value.
            addStep = 999999f;
        }
        
        curValue = fromValue;
        endValue = curValue+_addValue;
        spriteText.Text = ((int)curValue).ToString();
    }

    void StartIncrease()
    {
        isIncreasing = true;
		// With a zero add, the step is zero and neither end check in Update ever fires, so the
		// effect completes at once instead of running forever.
		if (addValue == 0)
        {
            isIncreasing = false;
            CompletedEffect();
        }
    }

    void StartIncreaseDelay(Action _increaseComplated)
    {
        increaseComplated = _increaseComplated;
        // Until StartIncrease runs after delay seconds, isIncreasing stays false and Update does
        // nothing.
        Invoke("StartIncrease", delay);
    }

    void Update()
    {
        if (isIncreasing)
        {
            curValue += addStep * Time.deltaTime;
            // The end test follows the sign of the step, so counting down also stops; any
            // overshoot within a frame is snapped back by CompletedEffect.
            if (addStep > 0)
            {
                if (curValue >= endValue)
                {
                    isIncreasing = false;
                }
            }
            else if (addStep < 0)
            {
                if (curValue <= endValue)
                {
                    isIncreasing = false;
                }
            }
            if (!isIncreasing)
            {
                CompletedEffect();
                return;
            }
            // Only in-progress values get the plus prefix; the start and final texts have none.
            spriteText.Text ="+"+ ( (int)curValue).ToString();
        }
    }



    void CompletedEffect()
    {
        curValue = endValue;
        spriteText.Text = ((int)curValue).ToString();
        if (increaseComplated!=null)
        {
            increaseComplated();
        }
        // Only this component is destroyed, not the GameObject, so a later call adds a fresh one.
        GameObject.Destroy(this);
    }




    public static void IncreaseAddOnSpriteText(SpriteText _spriteText, int _fromValue, int _addValue, float _sustainTime, Action _increaseComplated,float _delay = 0)
    {
        // An effect already on the object is reinitialised rather than a second one being stacked.
        NumberIncreaseEffect ne = _spriteText.gameObject.GetComponent<NumberIncreaseEffect>();
        if (ne == null)
        {
            ne = _spriteText.gameObject.AddComponent<NumberIncreaseEffect>();
        }
        ne.InitAdd(_spriteText,_fromValue,_addValue,_sustainTime, _delay);
        ne.StartIncreaseDelay(_increaseComplated);
    }


    public static void IncreaseToOnSpriteText(SpriteText _spriteText, int _fromValue, int _toValue, float _sustainTime, Action _increaseComplated, float _delay = 0)
    {
        NumberIncreaseEffect ne = _spriteText.gameObject.GetComponent<NumberIncreaseEffect>();
        if (ne == null)
        {
            ne = _spriteText.gameObject.AddComponent<NumberIncreaseEffect>();
        }
        // The target is turned into a delta; for example, from 10 to 4 gives -6 and a negative
        // step.
        ne.InitAdd(_spriteText, _fromValue, _toValue- _fromValue, _sustainTime, _delay);
        ne.StartIncreaseDelay(_increaseComplated);
    }
}
