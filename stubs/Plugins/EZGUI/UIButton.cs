// Stands in for EZ GUI's UIButton and its input types (POINTER_INFO, EZInputDelegate): a tap (mouse
// or touch pressed and released over the button's collider, seen from the main camera, as EZ GUI's
// UIManager raycasts) calls the input delegates with a TAP event.
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
    public enum INPUT_EVENT
    {
        TAP,
    }

    public INPUT_EVENT evt;
    public UIButton targetObj;
}

public class UIButton : SpriteRoot
{
    private EZInputDelegate inputDelegate;
    private bool pressed;

    public void AddInputDelegate(EZInputDelegate del)
    {
        inputDelegate += del;
    }

    public void RemoveInputDelegate(EZInputDelegate del)
    {
        inputDelegate -= del;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            pressed = IsUnderPointer();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            bool tapped = pressed && IsUnderPointer();
            pressed = false;
            if (tapped && !IsHidden() && inputDelegate != null)
            {
                POINTER_INFO ptr = new POINTER_INFO();
                ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
                ptr.targetObj = this;
                inputDelegate(ref ptr);
            }
        }
    }

    private bool IsUnderPointer()
    {
        Camera cam = Camera.main;
        RaycastHit hit;
        return cam != null
            && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)
            && hit.collider != null
            && hit.collider.gameObject == gameObject;
    }
}
