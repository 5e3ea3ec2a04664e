// Stand-in for the community CSharpMessenger script (global Messenger): broadcasts a named event to
// the listeners registered for it.
using System;
using System.Collections.Generic;

public static class Messenger
{
    static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void Broadcast(string eventType)
    {
        Delegate listeners;
        if (eventTable.TryGetValue(eventType, out listeners))
            (listeners as Action)?.Invoke();
    }
}
