/*
 * Kinds of entity, with checks that group them: monsters and supporters count as NPCs, and drones
 * and pets as summoned entities.
 */
namespace Pelteto
{
    static public class EntityType
    {
        public enum Value
        {
            /// <summary>
            /// Zero is Invalid, so an unset value never matches a real kind.
            /// </summary>
            Invalid = 0,
            Player,
            Monster,
            Supporter,
            Drone,
            Pet,
            DropItem,
            BreakableEntity,
        }

        static public bool isNpc(Value value)
        {
            return value == Value.Monster || value == Value.Supporter;
        }

        /// <summary>
        /// Drones and pets are summoned by another entity.
        /// </summary>
        static public bool isSummonee(Value value)
        {
            return value == Value.Drone || value == Value.Pet;
        }
    }
}
