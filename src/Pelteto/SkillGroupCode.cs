namespace Pelteto
{
    /// <summary>
    /// A player skill group code holds the job in bits 12-15, the skill category in bits 8-11 and
    /// the slot index in the low byte.
    /// </summary>
    static public class SkillGroupCode
    {
        /// <summary>
        /// Invalid when SkillGroupTable has no group for the job's slot.
        /// </summary>
        static public DataCode.Value getSkillGroupCode(SkillCategory.Value category, int index, PlayerTemplate playerTemplate)
        {
            DataCode.Value code = DataCode.getMinDataCode(CodeType.Value.SkillGroup) + ((int)playerTemplate.jobType << 12) + ((int)category << 8) + index;
            if (!SkillGroupTable.instance.hasTemplate(code))
                return DataCode.Value.Invalid;
            return code;
        }
    }
}
