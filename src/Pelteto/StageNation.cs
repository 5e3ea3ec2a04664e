namespace Pelteto
{
    /// <summary>
    /// World map nation of a scene code (bits 16-23), 1-based. Daily dungeon scenes use 190 plus
    /// the element.
    /// </summary>
    public enum StageNation
    {
        First = 1,
        Nacriema = 2,
        Godome = 3,
        Sorund = 4,
        Sorund_2 = 5,
        Rerinope = 6,
    }
}
