// Stand-in for PUN's demo script InputToEvent: mouse input as OnPress/OnClick/OnRelease messages to the object under the pointer.
using UnityEngine;

public class InputToEvent : MonoBehaviour
{
    public static GameObject goPointedAt;
    public static Vector3 inputHitPos;
    GameObject pressed;

    /// <summary>
    /// Unlike PUN's script, which also turns touches into these messages, this stub reads only the
    /// left mouse button.
    /// </summary>
    void Update()
    {
        goPointedAt = RaycastObject(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            pressed = goPointedAt;
            if (pressed != null) pressed.SendMessage("OnPress", SendMessageOptions.DontRequireReceiver);
        }
        if (Input.GetMouseButtonUp(0) && pressed != null)
        {
            if (goPointedAt == pressed) pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            pressed.SendMessage("OnRelease", SendMessageOptions.DontRequireReceiver);
            pressed = null;
        }
    }

    GameObject RaycastObject(Vector3 screenPos)
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, 200f))
        {
            inputHitPos = hit.point;
            return hit.collider.gameObject;
        }
        return null;
    }
}
