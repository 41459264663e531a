/*
 * One forwarding destination for a button message: the GameObject, plus the name of the method
 * that BtnMsgMgr calls on it with SendMessage.
 */
using System;
using UnityEngine;

[Serializable]
public class BtnMsgTarget {
    public GameObject target;
    public string functionName;

    public override string ToString() {
        return string.Format("[BtnMsgTarget: target={0}, functionName={1}]", target, functionName);
    }
}
