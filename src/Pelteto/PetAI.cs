/*
 * Points a pet's target at whatever its owner's skill component is targeting, and reads it again
 * on every access.
 */
namespace Pelteto
{
    /// <summary>
    /// A pet fights what its owner fights.
    /// </summary>
    public class PetAI : NpcAI
    {
        public override BaseEntity currentTarget
        {
            get
            {
                PetEntity pet = _npc as PetEntity;
                // Returns null when the NPC is not a pet or has no owner or owner skill, instead
                // of throwing.
                if (pet == null || pet.owner == null || pet.owner.cachedSkill == null)
                {
                    return null;
                }
                return pet.owner.cachedSkill.currentTarget;
            }
        }
    }
}
