/*
 * Packs a stage type into bits 16–23 and a tip index into the low 16 bits of a data code, and
 * unpacks both from type-81 codes.
 */
namespace Pelteto
{
    public static class LoadingTipCode
    {
        public static StageType.Value getStageType(DataCode.Value value)
        {
            // Codes of any other type give Boundary here, and getIndex returns -1 for them, a
            // value that masking can never produce.
            if ((sbyte)DataCode.getCodeType(value) != 81)
                return StageType.Value.Boundary;
            return (StageType.Value)((byte)(((int)value & 16711680) >> 16));
        }

        public static int getIndex(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 81)
                return -1;
            return (int)value & 65535;
        }
        
        public static DataCode.Value make(StageType.Value stageType, int index)
        {
            DataCode.Value minDataCode = DataCode.getMinDataCode(CodeType.Value.Player);
            minDataCode += ((int)stageType << 16);
            // The index must stay within 0–65535; a larger one spills into the stage type bits,
            // and getStageType and getIndex then no longer return the inputs unchanged.
            minDataCode += index;
            return minDataCode;
        }
    }
}
