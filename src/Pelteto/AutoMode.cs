namespace Pelteto
{
    /// <summary>
    /// Semi leaves skills to the player; Fully also casts them.
    /// </summary>
    public enum AutoMode
    {
        Semi = 0,
        Fully = 1,
    }
}
