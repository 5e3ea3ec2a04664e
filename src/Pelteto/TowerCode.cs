namespace Pelteto
{
    /// <summary>
    /// A tower code holds the tower id in bits 8-23 and the floor in the low byte.
    /// </summary>
    static public class TowerCode
    {
        static public DataCode.Value makeTowerCode(ushort towerId, byte floor)
        {
            return DataCode.getMinDataCode(CodeType.Value.Tower) + (towerId << 8) + floor;
        }

        static public int getTowerId(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.Tower)
                return 0;
            return ((int)value & 0x00ffff00) >> 8;
        }

        static public byte getFloor(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.Tower)
                return 0;
            return (byte)((int)value & 0xff);
        }
    }
}
