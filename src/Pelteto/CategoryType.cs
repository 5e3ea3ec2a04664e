namespace Pelteto
{
    /// <summary>
    /// Equipment category sent with recycle requests; button i is category i+1.
    /// </summary>
    public enum CategoryType
    {
        Weaponry = 1,
        SubWeaponry = 2,
        Armor = 3,
        Accessory = 4,
        Boundary,
    }
}
