namespace Pelteto
{
    /// <summary>
    /// The children of a level's config root, each named after its value.
    /// </summary>
    public enum ConfigList
    {
        WayPoints,
        Waves,
        BreakableObject,
    }
}
