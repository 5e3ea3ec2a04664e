// Stand-in for NGUI (Unity UI plug-in): EventDelegate, a callback kept in a component's event list (onClick, onChange, onFinished).
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public void Execute()
    {
        if (mCallback != null) mCallback();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
        }
    }
}
