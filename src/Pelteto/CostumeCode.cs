namespace Pelteto
{
    /// <summary>
    /// A costume code holds its group in bits 8-23 and its grade in the low byte.
    /// </summary>
    static public class CostumeCode
    {
        static public DataCode.Value getCostumeCode(int group, int grade)
        {
            return DataCode.getMinDataCode(CodeType.Value.Costume) + (group << 8) + grade;
        }

        static public int getCostumeGroupCode(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.Costume)
                return 0;
            return ((int)value & 0x00ffff00) >> 8;
        }

        static public CostumeGrade getCostumeGrade(DataCode.Value value)
        {
            if (DataCode.getCodeType(value) != CodeType.Value.Costume)
                return 0;
            return (CostumeGrade)((int)value & 0xff);
        }
    }
}
