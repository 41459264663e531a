// Stand-in for NGUI's UIToggle: a check box; a click flips it, and in a group only one is on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    private static readonly List<UIToggle> list = new List<UIToggle>();

    /// <summary>
    /// Toggles of the same non-zero group are exclusive.
    /// </summary>
    public int group = 0;
    public bool startsActive = false;
    public bool optionCanBeNone = false;

    private bool mIsActive;
    private bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
                startsActive = value;
            else
                Set(value);
        }
    }

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    protected void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive);
    }

    protected void OnClick()
    {
        if (enabled)
            value = !value;
    }

    private void Set(bool state)
    {
        // In a group one must stay on unless the group may have none.
        if (!state && !optionCanBeNone && group != 0 && mIsActive)
            return;
        if (mIsActive == state)
            return;
        if (state && group != 0)
        {
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group && other.mIsActive)
                    other.mIsActive = false;
            }
        }
        mIsActive = state;
    }
}
