namespace Pelteto
{
    /// <summary>
    /// Where an item tooltip was opened from; it decides which buttons the tooltip offers.
    /// </summary>
    public enum TooltipSource
    {
        Inventory,
        CharacterSlot,
        ClearResult,
        ItemBox,
        EquipCompose,
    }
}
