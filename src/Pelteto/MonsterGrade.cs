/*
 * Holds two small enums, NpcType and MonsterGrade. Each has an isValid that accepts only the named
 * members strictly between Invalid and Boundary.
 */
namespace Pelteto
{
    public static class NpcType
    {
        public enum Value : byte
        {
            Invalid = 0,
            Monster,
            Supporter,
            Assistant,
            Drone,
            Pet,
            Boundary
        }
    
        public static bool isValid(Value value)
        {
            return Value.Invalid < value && value < Value.Boundary;
        }
    }

    public static class MonsterGrade
    {
        public enum Value : byte
        {
            Invalid = 0,
            Normal,
            Elite,
            Boss,
            Boundary
        }
    
        public static bool isValid(Value value)
        {
            return Value.Invalid < value && value < Value.Boundary;
        }
    }
}
