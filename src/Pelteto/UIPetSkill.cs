/*
 * Runs the pet skill level-up panel on top of UIPetBase. Awake wires the base and material icons
 * to the inherited tooltip and selection handlers. setBasePet and setMaterialPet fill a slot, or
 * clear it when given null, and keep the choice in the inherited _basePet and _materialPet fields.
 * The button methods forward to delegates set by the owner: removal through the inherited
 * OnRemoveBasePet and OnRemoveMaterialPet, the level-up request through OnSkillLevelUp, and the
 * effect's reveal through OnShowEffectResult. After the reveal, setShowEffectResult shows one of
 * the two result objects.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Skill level-up panel: a base pet and a material pet; the effect shows success or failure
    /// midway (OnShowEffectResult) and OnCompleteEffectAnimation at its end.
    /// </summary>
    public class UIPetSkill : UIPetBase
    {
        /// <summary>
        /// Parameterless callbacks the owner assigns; when one is null, the matching button does
        /// nothing.
        /// </summary>
        public delegate void onSkillLevelUp();
        public delegate void onShowEffectResult();

        [System.Serializable]
        public struct GUIPetSkill
        {
            public PetCardGridItem basePetIcon;
            public GameObject baseReleaseButton;
            public UILabel skillName;
            public UILabel skillLevel;
            public PetCardGridItem materialPetIcon;
            public GameObject materialReleaseButton;
            public GameObject successResult;
            public GameObject failResult;
        }

        public onSkillLevelUp OnSkillLevelUp;
        public onShowEffectResult OnShowEffectResult;

        [SerializeField] private GUIPetSkill guiLink;

        private void Awake()
        {
            // Assigned in Awake, so the icons call back into this panel before any pet is set.
            guiLink.basePetIcon.OnCardPressed = showBasePetTooltip;
            guiLink.basePetIcon.OnSelected = selectToBase;
            guiLink.materialPetIcon.OnCardPressed = showMaterialPetTooltip;
            guiLink.materialPetIcon.OnSelected = selectToMaterial;
        }

        public void resetBasePet()
        {
            _basePet = null;
            guiLink.basePetIcon.reset();
            guiLink.baseReleaseButton.SetActive(false);
            guiLink.skillName.text = string.Empty;
            guiLink.skillLevel.text = string.Empty;
        }

        public void setBasePet(PetData petData, bool isEquiped)
        {
            if (petData == null)
            {
                resetBasePet();
                return;
            }

            _basePet = petData;
            guiLink.basePetIcon.setPetData(petData, isEquiped);
            guiLink.baseReleaseButton.SetActive(true);
            // The skill name comes from the template's active skill group, not from the pet's own
            // skill code. A pet without a valid active skill shows no name.
            guiLink.skillName.text = DataCode.isValid(petData.activeSkill) ? L10n.getDataCodeName((DataCode.Value)(int)petData.petTemplate.activeSkillGroup) : string.Empty;
            // For a skill level of 3 this shows "Lv3".
            guiLink.skillLevel.text = "Lv" + petData.skillLevel;
        }

        public void resetMaterialPet()
        {
            _materialPet = null;
            guiLink.materialPetIcon.reset();
            guiLink.materialReleaseButton.SetActive(false);
        }

        public void setMaterialPet(PetData petData, bool isEquiped)
        {
            if (petData == null)
            {
                resetMaterialPet();
                return;
            }

            _materialPet = petData;
            guiLink.materialPetIcon.setPetData(petData, isEquiped);
            guiLink.materialReleaseButton.SetActive(true);
        }

        /// <summary>
        /// The main and sub pet cannot be used as material.
        /// </summary>
        public void setSelectable(PetData petData)
        {
            guiLink.basePetIcon.setSelectable(petData);

            Account acc = Account.instance;
            // Pets are compared by petId, so a different PetData instance for the main or sub pet
            // is still caught.
            bool equipped = petData != null
                && ((acc.mainPet != null && acc.mainPet.petId == petData.petId)
                    || (acc.subPet != null && acc.subPet.petId == petData.petId));
            // The base icon always receives the pet, while the material icon receives null for the
            // main or sub pet.
            guiLink.materialPetIcon.setSelectable(equipped ? null : petData);
        }

        public void setShowEffectResult(bool isSuccess)
        {
            guiLink.successResult.SetActive(isSuccess);
            // Exactly one of the two result objects is active after this call; resetEffectResult
            // hides both.
            guiLink.failResult.SetActive(!isSuccess);
        }

        public void resetEffectResult()
        {
            guiLink.successResult.SetActive(false);
            guiLink.failResult.SetActive(false);
        }

        public void gevRemoveBasePet()
        {
            if (OnRemoveBasePet != null)
            {
                OnRemoveBasePet();
            }
        }

        public void gevRemoveMaterialPet()
        {
            if (OnRemoveMaterialPet != null)
            {
                OnRemoveMaterialPet();
            }
        }

        public void gevSkillLevelUp()
        {
            if (OnSkillLevelUp != null)
            {
                OnSkillLevelUp();
            }
        }

        // Animation event of the level-up effect, where the result is revealed.
        public void gevShowEffectResult()
        {
            if (OnShowEffectResult != null)
            {
                OnShowEffectResult();
            }
        }
    }
}
