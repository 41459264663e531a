// Stand-in for NGUI's UICamera: hands touches to the UI objects as messages (OnPress, OnSelect, OnClick).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Touch,
        Controller,
    }

    private static readonly List<UICamera> list = new List<UICamera>();
    private static GameObject mSelected;

    /// <summary>
    /// A phone: input comes by touch.
    /// </summary>
    public static ControlScheme currentScheme = ControlScheme.Touch;

    public static GameObject hoveredObject;

    /// <summary>
    /// The camera handling the event being sent, null between events.
    /// </summary>
    public static UICamera current;

    /// <summary>
    /// Layers of the objects this camera sends events to.
    /// </summary>
    public LayerMask eventReceiverMask = -1;

    /// <summary>
    /// The object last pressed; a change sends OnSelect(false) to the old one and OnSelect(true) to the new.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
                return;
            if (mSelected != null)
                Notify(mSelected, "OnSelect", false);
            mSelected = value;
            if (mSelected != null)
                Notify(mSelected, "OnSelect", true);
        }
    }

    protected void Awake()
    {
        list.Add(this);
    }

    protected void OnDestroy()
    {
        list.Remove(this);
    }

    /// <summary>
    /// Mouse: the hovered object; controller: the selected one; touch highlights nothing.
    /// </summary>
    public static bool IsHighlighted(GameObject go)
    {
        if (currentScheme == ControlScheme.Mouse)
            return hoveredObject == go;
        if (currentScheme == ControlScheme.Controller)
            return selectedObject == go;
        return false;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go))
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A tap on go: press, select, release, click, as a touch is handed out. Only an active object
    /// on a layer of an enabled, active UICamera gets it; returns whether it did.
    /// </summary>
    public static bool Click(GameObject go)
    {
        if (!NGUITools.GetActive(go))
            return false;
        foreach (UICamera cam in list)
        {
            if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && (cam.eventReceiverMask & (1 << go.layer)) != 0)
            {
                current = cam;
                Notify(go, "OnPress", true);
                selectedObject = go;
                Notify(go, "OnPress", false);
                Notify(go, "OnClick", null);
                current = null;
                return true;
            }
        }
        return false;
    }
}
