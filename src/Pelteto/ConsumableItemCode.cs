namespace Pelteto
{
    /// <summary>
    /// A consumable code holds its ConsumableItemType in bits 16-23 and its index in the low 16
    /// bits; e.g. type 5, index 201 gives 0x090500C9.
    /// </summary>
    static public class ConsumableItemCode
    {
        static public DataCode.Value getDataCode(int type, int index)
        {
            return DataCode.getMinDataCode(CodeType.Value.ConsumableItem) + (type << 16) + index;
        }

        static public ConsumableItemType.Value getType(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.ConsumableItem)
                return ConsumableItemType.Value.Invalid;
            return (ConsumableItemType.Value)(((int)value & 0x00ff0000) >> 16);
        }

        static public int getIndex(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.ConsumableItem)
                return 0;
            return (int)value & 0xffff;
        }
    }
}
