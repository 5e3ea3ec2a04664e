namespace Pelteto
{
    /// <summary>
    /// Equipment shop tabs in tab order; Count is the number of tabs.
    /// </summary>
    public enum EquipShopCategory
    {
        Weapon = 0,
        SubWeapon,
        Defence,
        Accessory,
        Count,

        Boundary = Count,
    }
}
