/*
 * Base of the wipes that sweep an edge across the mask. The sweep takes totalTime in two halves:
 * during the first half only the leading edge vertices (arrIndicesFirst) move, during the second
 * half the vertices of the whole far side (arrIndicesAfter) move with it. UpdateEffect works out
 * the time gone and which vertices move; the subclass then places them.
 */
using UnityEngine;

public abstract class RectMaskEffectUpdateSideToSide : RectMaskEffectUpdate
{
    protected float halfTotalTime;
    protected int[] arrIndicesFirst;
    protected int[] arrIndicesAfter;
    protected int[] arrIndices;

    public RectMaskEffectUpdateSideToSide(float _startTime, float _totalTime, float _halfHeight, float _halfWidth)
        : base(_startTime, _totalTime, _halfHeight, _halfWidth)
    {
        halfTotalTime = _totalTime * 0.5f;
    }

    public override void UpdateEffect(Mesh mesh)
    {
        // Clamped so the edge stops on the far side once the wipe is over.
        deltaTime = Mathf.Min(Time.time - startTime, totalTime);
        arrIndices = deltaTime < halfTotalTime ? arrIndicesFirst : arrIndicesAfter;
    }
}
