namespace Pelteto
{
    /// <summary>
    /// A Vigilance critter reacts to the player coming near.
    /// </summary>
    public enum CritterType
    {
        Normal = 0,
        Vigilance,
    }
}
