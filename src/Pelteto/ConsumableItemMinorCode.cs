namespace Pelteto
{
    /// <summary>
    /// Consumable types used as the first argument of ConsumableItemCode.getDataCode.
    /// </summary>
    public enum ConsumableItemMinorCode
    {
        Essence = (int)ConsumableItemType.Value.ElementEssence,
    }
}
