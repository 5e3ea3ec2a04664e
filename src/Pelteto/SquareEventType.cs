namespace Pelteto
{
    /// <summary>
    /// Kind of a square NPC's head mark; the values are set on prefabs.
    /// </summary>
    public enum SquareEventType
    {
    }
}
