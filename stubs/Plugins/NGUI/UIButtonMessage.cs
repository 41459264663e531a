// Stand-in for NGUI's UIButtonMessage: on a click (or other trigger) sends functionName to a target object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnPress,
        OnRelease,
    }

    /// <summary>
    /// Receiver; this object when none.
    /// </summary>
    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    protected void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick)
            Send();
    }

    protected void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)))
            Send();
    }

    /// <summary>
    /// Sends functionName with this object as argument, to the target and, if set, all below it.
    /// </summary>
    private void Send()
    {
        if (string.IsNullOrEmpty(functionName))
            return;
        GameObject go = target != null ? target : gameObject;
        if (includeChildren)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>())
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
