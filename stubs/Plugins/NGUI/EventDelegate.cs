// Stand-in for NGUI's EventDelegate: a call (code delegate, or target and method name as set in a scene) kept in lists such as onFinished.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;

    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>
    /// The callback; a scene's target and method name (any access) are looked up once.
    /// </summary>
    private Callback Get()
    {
        if (mCallback == null && target != null && !string.IsNullOrEmpty(methodName))
        {
            for (Type t = target.GetType(); t != null && mCallback == null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, m);
            }
        }
        return mCallback;
    }

    public bool Execute()
    {
        Callback call = Get();
        if (call == null)
            return false;
        call();
        return true;
    }

    public override bool Equals(object obj)
    {
        Callback call = obj as Callback;
        if (call != null)
            return call.Equals(Get());
        EventDelegate other = obj as EventDelegate;
        if (other != null)
            return other == this || (other.Get() != null && other.Get().Equals(Get()));
        return false;
    }

    public override int GetHashCode()
    {
        return 0;
    }

    /// <summary>
    /// Runs each call in order; one-shot calls leave the list after running.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                    break;
                if (list[i] != del)
                    continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>
    /// Adds the callback unless the list has it already (then that entry is returned).
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
            return null;
        foreach (EventDelegate del in list)
        {
            if (del != null && del.Equals(callback))
                return del;
        }
        EventDelegate ed = new EventDelegate(callback);
        ed.oneShot = oneShot;
        list.Add(ed);
        return ed;
    }
}
