/*
 * Drives one category tab of the equipment shop. updateContent stores the category and writes its
 * localized name to both labels. select then shows the marker and the active label, or only the
 * inactive label, so the tab's text stays the same in either state.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One equipment shop category tab: its label and selection state.
    /// </summary>
    public class EquipShopMenuIcon : MonoBehaviour
    {
        [SerializeField] private UILabel typeLabel;
        [SerializeField] private UILabel typeLabelDeactivated;
        [SerializeField] private GameObject selected;

        public EquipShopCategory shopCategory { get; private set; }

        public void select(bool isSelected)
        {
            selected.SetActive(isSelected);
            typeLabel.gameObject.SetActive(isSelected);
            // Exactly one of the two labels is visible at any time.
            typeLabelDeactivated.gameObject.SetActive(!isSelected);
        }

        public void updateContent(EquipShopCategory category)
        {
            shopCategory = category;
            typeLabel.text = getCategoryLabel(category);
            typeLabelDeactivated.text = typeLabel.text;
        }

        /// <summary>
        /// Any category other than the four listed gets an empty label.
        /// </summary>
        static string getCategoryLabel(EquipShopCategory category)
        {
            switch (category)
            {
                case EquipShopCategory.Weapon: return L10n.getText("txt_ui_weapon");
                case EquipShopCategory.SubWeapon: return L10n.getText("txt_ui_sub_weapon");
                case EquipShopCategory.Defence: return L10n.getText("txt_ui_defense_gear");
                case EquipShopCategory.Accessory: return L10n.getText("txt_ui_accessories");
            }
            return string.Empty;
        }
    }
}
