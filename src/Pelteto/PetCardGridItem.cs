using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A pet card in the pet growth list and growth slots. A press on the card reports its pet;
    /// the select button, shown while a pet is offered for the slot, reports the choice.
    /// </summary>
    public class PetCardGridItem : MonoBehaviour
    {
        public delegate void onCardPressed(PetData petData);
        public delegate void onSelected();

        public onCardPressed OnCardPressed;
        public onSelected OnSelected;

        [SerializeField] GameObject cardRoot;
        [SerializeField] UILabel petName;
        [SerializeField] UILabel skillLevel;
        [SerializeField] GameObject lockMark;
        [SerializeField] GameObject equipMark;
        [SerializeField] GameObject selectButton;

        PetData _petData;

        public PetId petId { get { return _petData == null ? (PetId)0 : _petData.petId; } }

        public void setPetData(PetData petData, bool isEquiped)
        {
            _petData = petData;
            if (cardRoot != null)
            {
                cardRoot.SetActive(true);
            }
            if (petName != null)
            {
                petName.text = L10n.getDataCodeName(petData.petTemplate.npcCode);
            }
            if (skillLevel != null)
            {
                skillLevel.text = "Lv" + petData.skillLevel;
            }
            if (equipMark != null)
            {
                equipMark.SetActive(isEquiped);
            }
            refreshLockState(petData.lockState);
        }

        public void refreshLockState(byte lockState)
        {
            if (lockMark != null)
            {
                lockMark.SetActive(1 == lockState);
            }
        }

        public void reset()
        {
            _petData = null;
            if (cardRoot != null)
            {
                cardRoot.SetActive(false);
            }
            setSelectable(null);
        }

        // The select button is offered for a pet picked in the list; null takes it away.
        public void setSelectable(PetData petData)
        {
            if (selectButton != null)
            {
                selectButton.SetActive(petData != null);
            }
        }

        public void gevCardPressed()
        {
            if (_petData != null && OnCardPressed != null)
            {
                OnCardPressed(_petData);
            }
        }

        public void gevSelect()
        {
            if (OnSelected != null)
            {
                OnSelected();
            }
        }
    }
}
