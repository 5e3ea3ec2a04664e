namespace Pelteto
{
    /// <summary>
    /// Whom a skill step is aimed at (skill_step_t.target_type).
    /// </summary>
    public class SkillTargetType
    {
        public enum Value
        {
            Enemy = 0,
            Self,
            Ally,
            AllyExceptSelf,
        }

        static public bool shouldIncludeCaster(Value type)
        {
            return type == Value.Self || type == Value.Ally;
        }
    }
}
