// Stands in for FingerGestures (touch gesture library): one component reads the engine's Input
// (touches, else the mouse as one finger) and raises OnGestureEvent with tap, drag, pinch and swipe
// gestures. It makes itself on the first subscription if no scene holds one.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down,
        UpperLeftDiagonal,
        UpperRightDiagonal,
        LowerRightDiagonal,
        LowerLeftDiagonal,
    }

    public class Finger
    {
        public Vector2 Position;

        public Finger(Vector2 position)
        {
            Position = position;
        }
    }

    public delegate void GestureEventHandler(Gesture gesture);

    private static FingerGestures instance;
    private static GestureEventHandler onGestureEvent;

    public static event GestureEventHandler OnGestureEvent
    {
        add
        {
            if (instance == null)
            {
                GameObject go = new GameObject("FingerGestures");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FingerGestures>();
            }
            onGestureEvent += value;
        }
        remove
        {
            onGestureEvent -= value;
        }
    }

    // Distances in pixels, times in seconds.
    const float MoveTolerance = 5f;
    /// <summary>
    /// These fixed pixel thresholds serve every gesture here, while in FingerGestures each
    /// recognizer component carries its own tolerances and can measure them in units adjusted to
    /// screen density.
    /// </summary>
    const float SwipeMinDistance = 50f;
    const float SwipeMinVelocity = 200f;

    private bool down;
    private int maxFingers;
    private float startTime;
    private Vector2 startPosition;
    private Vector2 lastPosition;
    private float startSpread;
    private float lastSpread;
    private List<Finger> fingers = new List<Finger>();
    private bool dragging;
    private bool pinching;

    // One FingerGestures reads the input: a scene's own one, else the one made on subscription.
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }

    void Update()
    {
        if (instance != this)
        {
            return;
        }
        List<Finger> now = ReadFingers();
        if (now.Count > 0)
        {
            if (!down)
            {
                down = true;
                maxFingers = 0;
                startTime = Time.time;
                startPosition = Centre(now);
                lastPosition = startPosition;
                startSpread = Spread(now);
                lastSpread = startSpread;
                dragging = false;
                pinching = false;
            }
            fingers = now;
            maxFingers = Mathf.Max(maxFingers, now.Count);
            Moved(Centre(now), Spread(now));
        }
        else if (down)
        {
            down = false;
            Released();
        }
    }

    private void Moved(Vector2 position, float spread)
    {
        if (!dragging && (position - startPosition).magnitude > MoveTolerance)
        {
            dragging = true;
            Raise(new DragGesture(ContinuousGesturePhase.Started, position, startPosition, Vector2.zero, fingers));
        }
        else if (dragging && position != lastPosition)
        {
            Raise(new DragGesture(ContinuousGesturePhase.Updated, position, startPosition, position - lastPosition, fingers));
        }
        lastPosition = position;

        if (fingers.Count > 1)
        {
            if (!pinching && Mathf.Abs(spread - startSpread) > MoveTolerance)
            {
                pinching = true;
                Raise(new PinchGesture(ContinuousGesturePhase.Started, position, startPosition, 0f, fingers));
            }
            else if (pinching && spread != lastSpread)
            {
                Raise(new PinchGesture(ContinuousGesturePhase.Updated, position, startPosition, spread - lastSpread, fingers));
            }
            lastSpread = spread;
        }
    }

    private void Released()
    {
        if (pinching)
        {
            Raise(new PinchGesture(ContinuousGesturePhase.Ended, lastPosition, startPosition, 0f, fingers));
        }
        if (dragging)
        {
            Raise(new DragGesture(ContinuousGesturePhase.Ended, lastPosition, startPosition, Vector2.zero, fingers));
        }

        Vector2 move = lastPosition - startPosition;
        float duration = Mathf.Max(Time.time - startTime, Time.deltaTime);
        if (move.magnitude <= MoveTolerance)
        {
            Raise(new TapGesture(lastPosition, startPosition, fingers));
        }
        else if (move.magnitude >= SwipeMinDistance && move.magnitude / duration >= SwipeMinVelocity)
        {
            Raise(new SwipeGesture(Direction(move), lastPosition, startPosition, fingers));
        }
    }

    private static void Raise(Gesture gesture)
    {
        if (onGestureEvent != null)
        {
            onGestureEvent(gesture);
        }
    }

    private static List<Finger> ReadFingers()
    {
        List<Finger> list = new List<Finger>();
        if (Input.touchCount > 0)
        {
            // A touch lifted this frame is still counted, in its Ended phase.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    list.Add(new Finger(touch.position));
                }
            }
        }
        else if (Input.GetMouseButton(0))
        {
            list.Add(new Finger(Input.mousePosition));
        }
        return list;
    }

    private static Vector2 Centre(List<Finger> list)
    {
        Vector2 sum = Vector2.zero;
        foreach (Finger f in list)
        {
            sum += f.Position;
        }
        return sum / list.Count;
    }

    private static float Spread(List<Finger> list)
    {
        return list.Count > 1 ? Vector2.Distance(list[0].Position, list[1].Position) : 0f;
    }

    /// <summary>Eight directions, 45 degrees each, screen y up.</summary>
    private static SwipeDirection Direction(Vector2 move)
    {
        float angle = Mathf.Atan2(move.y, move.x) * Mathf.Rad2Deg;
        if (angle < 0f)
        {
            angle += 360f;
        }
        int sector = Mathf.RoundToInt(angle / 45f) % 8;
        switch (sector)
        {
            case 0: return SwipeDirection.Right;
            case 1: return SwipeDirection.UpperRightDiagonal;
            case 2: return SwipeDirection.Up;
            case 3: return SwipeDirection.UpperLeftDiagonal;
            case 4: return SwipeDirection.Left;
            case 5: return SwipeDirection.LowerLeftDiagonal;
            case 6: return SwipeDirection.Down;
            default: return SwipeDirection.LowerRightDiagonal;
        }
    }
}
