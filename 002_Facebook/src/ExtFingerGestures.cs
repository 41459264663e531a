/*
 * The game's front to FingerGestures: it listens to the global gesture event once and hands each
 * gesture on by kind, as OnTapEvt (taps), OnDragEvt (one drag per phase) and OnSwipeEvt (swipes
 * made with two fingers; one-finger swipes are left to the drag handlers).
 */
using System;
using UnityEngine;

public static class ExtFingerGestures
{
    public static event Action<TapGesture> OnTapEvt;
    public static event Action<DragGesture> OnDragEvt;
    public static event Action<SwipeGesture> OnSwipeEvt;

    static ExtFingerGestures()
    {
        FingerGestures.OnGestureEvent += OnGesture;
    }

    static void OnGesture(Gesture gesture)
    {
        if (gesture is TapGesture)
        {
            if (OnTapEvt != null)
            {
                OnTapEvt((TapGesture)gesture);
            }
        }
        else if (gesture is DragGesture)
        {
            if (OnDragEvt != null)
            {
                OnDragEvt((DragGesture)gesture);
            }
        }
        else if (gesture is SwipeGesture)
        {
            if (OnSwipeEvt != null && Input.touchCount > 1)
            {
                OnSwipeEvt((SwipeGesture)gesture);
            }
        }
    }
}
