using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One equipment type tab of the catalog, with a mark while rewards of that type are unclaimed.
    /// </summary>
    public class EquipmentCatalogTypeIcon : MonoBehaviour
    {
        [SerializeField] private UILabel typeLabel;
        [SerializeField] private GameObject selected;
        [SerializeField] private GameObject newRewardMark;

        public void updateContent(EquipType.Value equipType, bool hasNewReward)
        {
            typeLabel.text = EquipType.getString(equipType);
            newRewardMark.SetActive(hasNewReward);
        }

        public void select(bool isSelected)
        {
            selected.SetActive(isSelected);
        }
    }
}
