// Stand-in for NGUI (Unity UI plug-in): UIToggle, a check box; a change runs its onChange list with UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool startsActive;

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set { Set(value); }
    }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        // Unlike NGUI, Set here shows no active sprite and switches off no other toggle in a
        // group.
        if (mIsActive == state) return;
        mIsActive = state;
        if (notify && current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
