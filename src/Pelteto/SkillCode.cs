namespace Pelteto
{
    /// <summary>
    /// A skill code holds its group index in bits 8-23 and its level in the low byte; the group
    /// code (type SkillGroup, 0) holds the same index in its low bits.
    /// </summary>
    static public class SkillCode
    {
        static public DataCode.Value make(DataCode.Value groupCode, int level)
        {
            return DataCode.getMinDataCode(CodeType.Value.Skill) + (((int)groupCode & 0xffff) << 8) + level;
        }

        static public DataCode.Value getSkillGroup(DataCode.Value skillCode)
        {
            if (DataCode.getCodeType(skillCode) != CodeType.Value.Skill)
                return DataCode.Value.Invalid;
            return DataCode.getMinDataCode(CodeType.Value.SkillGroup) + (((int)skillCode & 0x00ffff00) >> 8);
        }
    }
}
