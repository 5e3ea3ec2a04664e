// Stand-in for NGUI (Unity UI plug-in): UIProgressBar, a 0..1 value; a change runs its onChange list with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null) return;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
