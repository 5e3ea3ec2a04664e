namespace Pelteto
{
    /// <summary>
    /// An equipment shop item code holds the equip type in bits 16-23, the item grade in bits 8-15
    /// and the index in the low byte.
    /// </summary>
    static public class ShopItemCode
    {
        static public EquipType.Value getEquipType(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.ShopItem)
                return EquipType.Value.Invalid;
            return (EquipType.Value)(((int)value & 0x00ff0000) >> 16);
        }

        /// <summary>
        /// Equipment below legend grade is sold for gold; legend and up is the legendary stock.
        /// </summary>
        static public bool isNormalEquipment(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.ShopItem)
                return false;
            return (ItemGrade.Value)(((int)value & 0x0000ff00) >> 8) < ItemGrade.Value.Legend;
        }
    }
}
