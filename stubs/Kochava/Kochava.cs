// Stand-in for the Kochava analytics plug-in: events are kept in a list and sent nowhere.
using System.Collections.Generic;

namespace Kochava
{
    public enum EventType
    {
        Purchase,
    }

    public class Event
    {
        public EventType type;
        public double price;
        public string currency;
        public string name;

        public Event(EventType type)
        {
            this.type = type;
        }
    }

    public static class Tracker
    {
        public static readonly List<Event> sentEvents = new List<Event>();

        public static void SendEvent(Event evt)
        {
            sentEvents.Add(evt);
        }
    }
}
