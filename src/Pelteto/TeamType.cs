namespace Pelteto
{
    /// <summary>
    /// Team of a multiplayer match; none outside team play.
    /// </summary>
    public enum TeamType
    {
        none = 0,
    }
}
