namespace Pelteto
{
    /// <summary>
    /// Combo, active, passive, transform-active and transform skills, then the kinds of the
    /// starting skill set (bag, formation, job). passive is the same category as Passive.
    /// </summary>
    static public class SkillCategory
    {
        public enum Value
        {
            Combo = 0,
            Active = 1,
            Passive = 2,
            TransformActive = 3,
            Transform = 4,
            Grab = 5,
            bag = 6,
            formation = 7,
            job = 8,
            Boundary,

            passive = Passive,
        }

        static public bool isValid(Value value)
        {
            return Value.Combo <= value && value < Value.Boundary;
        }
    }
}
