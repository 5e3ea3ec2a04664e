/*
 * Ranks NPC body sizes from Small to Building and derives resistances and allowed crowd-control
 * reactions from them. The three resist rates share one table: Small 0, Middle 0.3, Big 0.7,
 * Building 1.0, and any other value 0. Drag and grab allow only Small and Middle, while push-back
 * and stiffen allow every size except Building.
 */
namespace Pelteto
{
    public static class NpcSize
    {
        public enum Value : byte
        {
            Small = 0,
            Middle,
            Big,
            Building,
            Boundary
        }
    
        public static bool isValid(Value value)
        {
            // The lower bound always holds for an unsigned byte, so this test reduces to value
            // being below Boundary.
            return 0 <= (byte)value && value < Value.Boundary;
        }

        public static float getHitResistRate(Value value)
        {
            switch (value)
            {
                case Value.Middle: return 0.3f;
                case Value.Big: return 0.7f;
                case Value.Building: return 1.0f;
                default:
                    return 0.0f;
            }
        }

        public static float getKnockbackResistRate(Value value)
        {
            switch (value)
            {
                case Value.Middle: return 0.3f;
                case Value.Big: return 0.7f;
                case Value.Building: return 1.0f;
                default:
                    return 0.0f;
            }
        }

        public static float getKnockdownResistRate(Value value)
        {
            switch (value)
            {
                case Value.Middle: return 0.3f;
                case Value.Big: return 0.7f;
                case Value.Building: return 1.0f;
                default:
                    return 0.0f;
            }
        }
        
        /// <summary>
        /// Relies on declaration order: Small (0) and Middle (1) are the only sizes at or below
        /// Middle.
        /// </summary>
        public static bool canBeDragged(Value value) => (value <= Value.Middle);
        public static bool canGrab(Value value) => (value <= Value.Middle);
        public static bool canBePushedBack(Value value) => (value != Value.Building);
        public static bool canStiffen(Value value) => (value != Value.Building);
    }
}
