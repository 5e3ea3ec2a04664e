/*
 * Validates, decodes and builds pet data codes, which hold a group code in bits 8–23 and a grade
 * index in the low 8 bits; non-pet codes decode to 0.
 */
namespace Pelteto
{
    public static class PetCode
    {
        public static bool isValid(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 22)
                return false;
            return true;
        }

        public static int getPetGroupCode(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 22)
                return 0;
            return (((int)value & 16776960) >> 8);
        }

        public static int getGradeIndex(DataCode.Value value)
        {
            if ((sbyte)DataCode.getCodeType(value) != 22)
                return 0;
            return (int)value & 255;
        }

        public static DataCode.Value getDataCode(uint groupCode, int grade)
        {
            // Example: group 3 with grade 2 gives 369098752 + 768 + 2 = 369099522. The shift is
            // done on uint, so any group bits above bit 23 are lost.
            return (DataCode.Value)(369098752L + ((long)(ulong)(groupCode << 8) + grade));
        }
    }
}
