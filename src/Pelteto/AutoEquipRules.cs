namespace Pelteto
{
    /// <summary>
    /// What auto-equip leaves alone; each rule is on or off (Settings keeps them).
    /// </summary>
    public enum AutoEquipRules
    {
        LockEquipmentSlot,
        LockInventoryItem
    }
}
