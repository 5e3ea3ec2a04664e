/*
 * Builds and reads expedition data codes as offsets from the expedition type's minimum code.
 * getIndex returns the low 24 bits of a type-13 code, or 0 for any other type.
 */
namespace Pelteto
{
    public static class ExpeditionCode
    {
        public static int getIndex(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 13)
                return 0;
            return (int)value & 16777215;
        }

        public static DataCode.Value makeExpeditionCode(int clearedRegion)
        {
            // A zero or negative region count yields Invalid instead of a code.
            if (clearedRegion <= 0)
                return DataCode.Value.Invalid;
            DataCode.Value minDataCode = DataCode.getMinDataCode(CodeType.Value.Expedition);
            minDataCode = minDataCode + clearedRegion;
            return minDataCode;
        }

        public static DataCode.Value makeExpeditionCode(StageNation nation, byte region)
        {
            DataCode.Value minDataCode = DataCode.getMinDataCode(CodeType.Value.Expedition);
            minDataCode += (int)region;
            // The nation goes in multiples of 256 above the region byte; for example, nation 2
            // with region 3 adds 515.
            minDataCode += ((int)nation * 256);
            return minDataCode;
        }
    }
}
