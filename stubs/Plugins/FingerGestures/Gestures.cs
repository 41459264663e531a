// Stands in for FingerGestures' gesture types (Gesture, ContinuousGesture and its phases, TapGesture,
// DragGesture, PinchGesture, SwipeGesture): what one recognised gesture carries.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase
{
    Started,
    Updated,
    Ended,
}

public abstract class Gesture
{
    protected Gesture(Vector2 position, Vector2 startPosition, List<FingerGestures.Finger> fingers)
    {
        Position = position;
        StartPosition = startPosition;
        Fingers = fingers;
    }

    /// <summary>Screen position (centre of the fingers).</summary>
    public Vector2 Position { get; private set; }

    public Vector2 StartPosition { get; private set; }

    public List<FingerGestures.Finger> Fingers { get; private set; }
}

public abstract class ContinuousGesture : Gesture
{
    protected ContinuousGesture(ContinuousGesturePhase phase, Vector2 position, Vector2 startPosition, List<FingerGestures.Finger> fingers)
        : base(position, startPosition, fingers)
    {
        Phase = phase;
    }

    public ContinuousGesturePhase Phase { get; private set; }
}

public class TapGesture : Gesture
{
    public TapGesture(Vector2 position, Vector2 startPosition, List<FingerGestures.Finger> fingers)
        : base(position, startPosition, fingers)
    {
    }
}

public class DragGesture : ContinuousGesture
{
    public DragGesture(ContinuousGesturePhase phase, Vector2 position, Vector2 startPosition, Vector2 deltaMove, List<FingerGestures.Finger> fingers)
        : base(phase, position, startPosition, fingers)
    {
        DeltaMove = deltaMove;
    }

    /// <summary>Move since the last update.</summary>
    public Vector2 DeltaMove { get; private set; }
}

public class PinchGesture : ContinuousGesture
{
    public PinchGesture(ContinuousGesturePhase phase, Vector2 position, Vector2 startPosition, float delta, List<FingerGestures.Finger> fingers)
        : base(phase, position, startPosition, fingers)
    {
        Delta = delta;
    }

    /// <summary>Change of the distance between the two fingers since the last update.</summary>
    public float Delta { get; private set; }
}

public class SwipeGesture : Gesture
{
    public SwipeGesture(FingerGestures.SwipeDirection direction, Vector2 position, Vector2 startPosition, List<FingerGestures.Finger> fingers)
        : base(position, startPosition, fingers)
    {
        Direction = direction;
    }

    public FingerGestures.SwipeDirection Direction { get; private set; }
}
