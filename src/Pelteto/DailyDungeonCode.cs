/*
 * Packs and unpacks daily dungeon data codes, with the element in bits 8 to 23 and the stage index
 * in the low byte, under the DailyDungeon type byte.
 */
using Pelteto;

namespace Pelteto
{
    public static class DailyDungeonCode
    {
        public static bool isValid(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.DailyDungeon)
                return false;

            return true;
        }

        public static ElementType getType(DataCode.Value value)
        {
            if (!isValid(value))
                return ElementType.none;

            return (ElementType)(((int)value & 0xffff00) >> 8);
        }

        public static byte getIndex(DataCode.Value value)
        {
            if (!isValid(value))
                return 0;

            return (byte)(value & (DataCode.Value)0xff);
        }

        public static DataCode.Value make(int elementType, int stageIndex)
        {
            // For example, make(2, 3) gives 0x36000203, from which getType reads 2 and getIndex
            // reads 3. A stageIndex above 255 carries into the element bits.
            return DataCode.getMinDataCode(CodeType.Value.DailyDungeon) + ((elementType << 8) + stageIndex);
        }
    }
}
