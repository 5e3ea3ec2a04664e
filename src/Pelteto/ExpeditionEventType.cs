namespace Pelteto
{
    /// <summary>
    /// Event of an expedition slot; Unknown marks an unused slot.
    /// </summary>
    public enum ExpeditionEventType
    {
        Unknown = 0,
        Battle1,
        Battle2,
        Battle3,
    }
}
