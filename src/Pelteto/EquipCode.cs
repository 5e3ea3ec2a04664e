/*
 * Reads the equip part stored in bits 16–23 of a data code, and returns Invalid unless the code
 * type is 2.
 */
namespace Pelteto
{
    public static class EquipCode
    {
        public static EquipPart.Value getEquipPart(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 2)
                return EquipPart.Value.Invalid;
            return (EquipPart.Value)((byte)(((int)value & 16711680) >> 16));
        }
    }
}
