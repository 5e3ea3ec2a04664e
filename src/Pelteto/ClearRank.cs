namespace Pelteto
{
    /// <summary>
    /// Stage clear rank, 1 to 6.
    /// </summary>
    public enum ClearRank
    {
        C = 1,
        B,
        A,
        S,
        SS,
        SSS,
        Boundary,
    }
}
