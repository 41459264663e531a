// Stands in for FingerGestures' TapRecognizer: while its object is active, each tap that
// FingerGestures recognises is sent as "OnTap" (with the TapGesture) to the object's components.
using UnityEngine;

public class TapRecognizer : MonoBehaviour
{
    void OnEnable()
    {
        FingerGestures.OnGestureEvent += OnGesture;
    }

    void OnDisable()
    {
        FingerGestures.OnGestureEvent -= OnGesture;
    }

    private void OnGesture(Gesture gesture)
    {
        if (gesture is TapGesture)
        {
            gameObject.SendMessage("OnTap", gesture, SendMessageOptions.DontRequireReceiver);
        }
    }
}
