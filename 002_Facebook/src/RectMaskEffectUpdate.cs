/*
 * Base of the mask-mesh wipe effects (circle and side-to-side): holds when the wipe started, its
 * half size and the time gone since the start; UpdateEffect reshapes the mask mesh for now.
 */
using UnityEngine;

public abstract class RectMaskEffectUpdate
{
    protected float startTime;
    protected float totalTime;
    protected float halfHeight;
    protected float halfWidth;
    protected float deltaTime;

    public RectMaskEffectUpdate(float _startTime, float _totalTime, float _halfHeight, float _halfWidth)
    {
        startTime = _startTime;
        totalTime = _totalTime;
        halfHeight = _halfHeight;
        halfWidth = _halfWidth;
    }

    public abstract void UpdateEffect(Mesh mesh);
}
