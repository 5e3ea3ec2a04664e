/*
 * Applies a pet's passive skills as buffs on the pet's owner, naming the pet as their source.
 */
namespace Pelteto
{
    /// <summary>
    /// A pet's skills: its passive skills work as buffs on its owner.
    /// </summary>
    public class PetSkill : CharacterSkill
    {
        public void activatePetPassiveSkills()
        {
            PetEntity pet = owner as PetEntity;
            // Does nothing unless this skill belongs to a pet whose owner and owner skill
            // component both exist.
            if (pet == null || pet.owner == null || pet.owner.cachedSkill == null)
            {
                return;
            }
            DataCode.Value[] skillCodes = pet.petData.passiveSkill;
            for (int i = 0; i < skillCodes.Length; ++i)
            {
                // Invalid codes and codes with no passive skill template are skipped one at a
                // time, so one empty slot does not stop the rest.
                if (!DataCode.isValid(skillCodes[i]))
                {
                    continue;
                }
                PassiveSkillTemplate template = PassiveSkillTable.instance.getTemplate(skillCodes[i]);
                if (template != null)
                {
                    pet.owner.cachedSkill.buffController.applyPassiveSkillBuffFrom(pet, template);
                }
            }
        }
    }
}
