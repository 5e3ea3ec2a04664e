namespace Pelteto
{
    /// <summary>
    /// Guild hall object, as the server's objectType/objectId byte.
    /// </summary>
    public enum GuildHallItemType
    {
        Invalid = 0,
        GuildHall = 1,
        BonFire = 2,
        FireWood = 3,
        Orb = 4,
        Flag = 5,
        WeaponHolder = 6,
        GuildShop = 7,
    }
}
