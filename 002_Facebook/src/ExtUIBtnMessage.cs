/*
 * An NGUI button component that turns one configured UI event into a call to
 * BtnMsgMgr.Inst.SendMessage and passes itself along. Filters can then inspect it, and the manager
 * forwards it to targets. The hover, press, select, click and double-click callbacks each check
 * enabled and extBtnMsgTrigger, and Send drops buttons with no targets.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 参考UIButtonMessage进行了扩展，增加了转发的能力，参考UIManager
 * 目的是为了能拦截消息，本结构尽量简化
 */
public class ExtUIBtnMessage : MonoBehaviour {
    /// <summary>
    /// Not read here; it travels with the message to the filters and appears in ToString.
    /// </summary>
    public string btnId;

    public ExtBtnMsgTrigger extBtnMsgTrigger = ExtBtnMsgTrigger.OnClick;

    public bool includeChildren = false;
    public List<BtnMsgTarget> targets; 

    /// <summary>
    /// Lets OnEnable re-check the hover state only after Start has run, so the first enable does
    /// not fire.
    /// </summary>
    bool mStarted = false;

    void Start () {
        mStarted = true;
    }

    void OnEnable () {
        if (mStarted) {
            OnHover( UICamera.IsHighlighted( gameObject ) );
        }
    }

    void OnHover (bool isOver) {
        if (enabled) {
            if ((isOver && extBtnMsgTrigger == ExtBtnMsgTrigger.OnMouseOver ) ||
                (!isOver && extBtnMsgTrigger == ExtBtnMsgTrigger.OnMouseOut)) {
                Send();
            }
        }
    }

    void OnPress (bool isPressed) {
        if (enabled) {
            if ((isPressed && extBtnMsgTrigger == ExtBtnMsgTrigger.OnPress) ||
                (!isPressed && extBtnMsgTrigger == ExtBtnMsgTrigger.OnRelease)) {
                Send();
            }
        }
    }

    void OnSelect (bool isSelected) {
        // Selection counts as hover only on deselect or under the Controller scheme. A mouse or
        // touch selection therefore never fires OnMouseOver, while a deselect can fire OnMouseOut.
        if (enabled && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller)) {
            OnHover(isSelected);
        }
    }

    void OnClick () {
        if (enabled && extBtnMsgTrigger == ExtBtnMsgTrigger.OnClick) {
            Send();
        }
    }

    void OnDoubleClick () {
        if (enabled && extBtnMsgTrigger == ExtBtnMsgTrigger.OnDoubleClick ) {
            Send();
        }
    }

    void Send() {
        // With no targets nothing is sent, so filters never see this button's events.
        if (targets.Count == 0) {
            return;
        }
        BtnMsgMgr.Inst.SendMessage(this);
    }

    public override string ToString() {
        string s = string.Empty;
        foreach (BtnMsgTarget target in targets) {
            s += target.ToString();
        }
        return string.Format("[ExtUIBtnMessage: btnId={0}, targets={1}, extBtnMsgTrigger={2}, includeChildren={3}]", btnId, s, extBtnMsgTrigger, includeChildren);
    }
}
