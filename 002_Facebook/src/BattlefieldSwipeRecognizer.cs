/*
 * Subscribes to the two-finger swipe event of ExtFingerGestures and rebroadcasts each swipe
 * through Messenger as "TwoFingerSwipe", carrying a reduced direction: diagonals fold into Left or
 * Right, and directions without a case send nothing.
 */
using UnityEngine;

public class BattlefieldSwipeRecognizer : MonoBehaviour
{
   

    /// <summary>
    /// Left, Right and Down are the only values that listeners of "TwoFingerSwipe" receive.
    /// </summary>
    public enum SwipeDirection
    {
        Left,
        Right,
        Down,
    }

    const float MIN_DISTANCE = 20.0f;
    const float TIME_LIMIT = 3.0f;

    float startTime;
 
    void Start()
    {
        // The event is static, so the handler is removed in OnDestroy; otherwise the event would
        // keep calling a destroyed component.
        ExtFingerGestures.OnSwipeEvt += OnTwoFingerSwipe;
    }

    void OnDestroy()
    {
        ExtFingerGestures.OnSwipeEvt -= OnTwoFingerSwipe;
    }


    void Update()
    {
    
    }

    void OnTwoFingerSwipe(SwipeGesture gesture)
    {
        switch (gesture.Direction)
        {
            case FingerGestures.SwipeDirection.Down:
                Messenger<SwipeDirection>.Broadcast("TwoFingerSwipe", SwipeDirection.Down);
                break;
            case FingerGestures.SwipeDirection.Left:
            // Upper and lower left diagonals count as Left, so a slanted swipe still reaches
            // listeners.
            case FingerGestures.SwipeDirection.UpperLeftDiagonal:
            case FingerGestures.SwipeDirection.LowerLeftDiagonal:
                Messenger<SwipeDirection>.Broadcast("TwoFingerSwipe", SwipeDirection.Left);
                break;
            case FingerGestures.SwipeDirection.Right:
            case FingerGestures.SwipeDirection.UpperRightDiagonal:
            case FingerGestures.SwipeDirection.LowerRightDiagonal:
                Messenger<SwipeDirection>.Broadcast("TwoFingerSwipe", SwipeDirection.Right);
                break;
        }
    }

}
