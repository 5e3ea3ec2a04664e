namespace Pelteto
{
    /// <summary>
    /// Part of a scene code (bits 4-7); starts at 1.
    /// </summary>
    public enum StageDifficulty
    {
        Normal = 1,
        Hard = 2,
        VeryHard = 3,
    }
}
