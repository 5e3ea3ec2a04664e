namespace Pelteto
{
    /// <summary>
    /// Content kind of a limited-time window (LimitedContents.contentType).
    /// </summary>
    public enum LimitedContentsType
    {
        PvP = 1,
        Raid = 2,
        TotalWar = 3,

        Pvp = PvP,
    }
}
