/*
 * Reads the drop item kind from bits 16 to 23 of a DropItem code, so 0x05010003 gives Coin; other
 * code types give Invalid.
 */
namespace Pelteto
{
    public static class DropItemCode
    {
        public static DropItemType.Value getDropItemType(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.DropItem)
                return DropItemType.Value.Invalid;             

            return (DropItemType.Value)(byte)(((int)value & 0x00ff0000) >> 16);
        }
    }
}
