/*
 * A lazily created singleton that receives the button events from every ExtUIBtnMessage.
 * Registered filters are called from highest to lowest priority, and the first that returns
 * Intercept stops the message. Otherwise each target's named function is called through Unity's
 * SendMessage, with the source button's GameObject as the argument. The list is re-sorted on each
 * AddFilter, so SendMessage only walks it in order.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chooses which UI event makes an ExtUIBtnMessage send.
/// </summary>
public enum ExtBtnMsgTrigger {
    OnClick,
    OnPress,
    OnMouseOver,
    OnRelease,
    OnMouseOut,
    OnDoubleClick,
}

/*
 * 按钮消息过滤器
 * 作用有2个：
 * 1. 接收所有的按钮消息，根据优先级可以拦截这些消息
 * 2. 转发消息，参考UIButtonMessage而来
 */
public class BtnMsgMgr {
    /// <summary>
    /// A filter inspects the message and returns Intercept to stop forwarding.
    /// </summary>
    public delegate BtnFilterResult BtnMsgFilterHandle(ExtUIBtnMessage _msg);

    private List<BtnMsgFilter> filterList = new List<BtnMsgFilter>();

    public BtnMsgMgr() {}

    private static BtnMsgMgr _inst = null;
    public static BtnMsgMgr Inst {
        get {
            if (_inst == null) {
                _inst = new BtnMsgMgr();
            }
            return _inst;
        }
    }

    /// <summary>
    /// 添加一个过滤器
    /// </summary>
    /// <param name="_callback"></param>
    /// <param name="_priority"></param>
    public void AddFilter(BtnMsgFilterHandle _callback, int _priority) {
        // The same callback can be added more than once; each entry is called separately and must
        // be removed by RemoveFilter.
        BtnMsgFilter filter = new BtnMsgFilter(_callback, _priority);
        filterList.Add(filter);
        filterList.Sort(FilterComparer);
    }

    /// <summary>
    /// 删除_callback, 若为空，则删除与所有_callback相关数据
    /// </summary>
    /// <param name="_callback"></param>
    public void RemoveFilter(BtnMsgFilterHandle _callback) {
        // Removes every entry holding _callback and every entry whose handle is null. i and n step
        // back after each removal so the element shifted into slot i is still checked. Passing
        // null removes only the null-handle entries.
        for (int i = 0, n = filterList.Count; i < n; i++) {
            if ( null == filterList[i].handle || filterList[i].handle == _callback ) {
                filterList.RemoveAt(i);
                i--;
                n--;
            }
        }
    }

    /// <summary>
    /// 根据优先级排序
    /// </summary>
    /// <param name="f1"></param>
    /// <param name="f2"></param>
    /// <returns></returns>
    int FilterComparer(BtnMsgFilter f1, BtnMsgFilter f2) {
        // Higher priority sorts first, so priorities 5 and 10 run as 10 then 5. List.Sort is not
        // stable, so the order among equal priorities is not guaranteed.
        return f2.priority - f1.priority;
    }

    /// <summary>
    /// 消息来临
    /// </summary>
    /// <param name="_msg"></param>
    public void SendMessage(ExtUIBtnMessage _msg) {
        if (_msg == null) {
            return;
        }

        bool intercept = false;
        foreach (BtnMsgFilter filter in filterList) {
            if (filter.handle(_msg) == BtnFilterResult.Intercept) {
                intercept = true;
                break;
            }
        }

        // 将消息转发到应该去的地方
        if (!intercept && _msg.targets.Count > 0) {
            bool includeChildren = _msg.includeChildren;
            GameObject sourceTarget = _msg.gameObject;
            string functionName = null;
            GameObject target = null;
            // Null entries, null targets and empty function names are skipped. With
            // includeChildren, GetComponentsInChildren includes the target itself and its active
            // descendants. DontRequireReceiver makes objects without the method ignore the call
            // silently.
            foreach (BtnMsgTarget btnTarget in _msg.targets) {
                if (btnTarget != null) {
                    target = btnTarget.target;
                    functionName = btnTarget.functionName;
                    if (target != null && !string.IsNullOrEmpty(functionName)) {
                        if (includeChildren) {
                            Transform[] transforms = target.GetComponentsInChildren<Transform>();
                            for (int i = 0, imax = transforms.Length; i < imax; ++i) {
                                Transform t = transforms[i];
                                t.gameObject.SendMessage(functionName, sourceTarget, SendMessageOptions.DontRequireReceiver);
                            }
                        } else {
                            target.SendMessage(functionName, sourceTarget, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 内部的过滤器结构
    /// </summary>
    private class BtnMsgFilter {
        public BtnMsgFilterHandle handle;
        public int priority;
        public BtnMsgFilter(BtnMsgFilterHandle handle, int priority) {
            this.handle = handle;
            this.priority = priority;
        }
    }

}
