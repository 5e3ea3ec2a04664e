using System;

namespace Pelteto
{
    /// <summary>
    /// Which mark sprite a square NPC shows over its head for an event type.
    /// </summary>
    [Serializable]
    public class ExclamationMarkInfo
    {
        public SquareEventType eventType;
        public string markName;
    }
}
