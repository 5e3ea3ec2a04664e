/*
 * Drives one shop category tab. updateContent fills its label, icon, ribbons and new badge from
 * the category and the account's state, and select swaps between the selected and deactivated
 * looks. updateSupporterNewIcon refreshes only the badge, using the Supporter rule.
 */
using UnityEngine;

namespace Pelteto
{
    public class ShopMenuIcon : MonoBehaviour
    {
        [SerializeField]
        private UILabel typeLabel;

        [SerializeField]
        private UILabel typeLabelDeactivated;

        [SerializeField]
        private GameObject selected;

        [SerializeField]
        private GameObject eventRibbon;

        [SerializeField]
        private GameObject hotRibbon;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private UISprite categoryIcon;

        [SerializeField]
        private UISprite categoryIconDeactivated;

        /// <summary>
        /// Set by updateContent; tells callers which category this tab stands for.
        /// </summary>
        public ShopCategory shopCategory { get; private set; }

        /// <summary>
        /// Exactly one of the two labels is visible at a time.
        /// </summary>
        public void select(bool isSelected)
        {
            selected.SetActive(isSelected);
            typeLabel.gameObject.SetActive(isSelected);
            typeLabelDeactivated.gameObject.SetActive(!isSelected);
        }

        public void updateContent(ShopCategory category)
        {
            shopCategory = category;
            typeLabel.text = getCategoryLabel(category);
            // Both labels share the same text, and both icons the same sprite, so select only has
            // to toggle visibility.
            typeLabelDeactivated.text = typeLabel.text;
            if (null != categoryIcon)
            {
                categoryIcon.spriteName = getCategoryIconName(category);
            }

            if (null != categoryIconDeactivated)
            {
                categoryIconDeactivated.spriteName = categoryIcon.spriteName;
            }

            // At most one ribbon shows, because getState returns a single state.
            ShopState state = getState(category);
            eventRibbon.SetActive(state == ShopState.Event);
            hotRibbon.SetActive(state == ShopState.Hot);
            // The Supporter badge also lights when the shop bonus cooltime is over, even with no
            // new items; updateSupporterNewIcon applies the same rule.
            if (category == ShopCategory.Supporter)
            {
                newIcon.SetActive(Singleton<Account>.instance.hasNewItem(category) || Singleton<Account>.instance.isShopBonusCooltimeOver(TimeManager.serverTimeUTC));
            }
            else
            {
                newIcon.SetActive(Singleton<Account>.instance.hasNewItem(category));
            }
        }

        public void updateSupporterNewIcon()
        {
            newIcon.SetActive(Singleton<Account>.instance.hasNewItem(ShopCategory.Supporter) || Singleton<Account>.instance.isShopBonusCooltimeOver(TimeManager.serverTimeUTC));

        }

        /// <summary>
        /// Event wins over Hot: a category with both event and hot items shows only the event
        /// ribbon.
        /// </summary>
        private ShopState getState(ShopCategory category)
        {
            if (Singleton<Account>.instance.hasEventItem(category))
            {
                return ShopState.Event;
            }

            if (Singleton<Account>.instance.hasHotItem(category))
            {
                return ShopState.Hot;
            }

            return ShopState.Normal;
        }

        /// <summary>
        /// Unlisted categories get an empty label.
        /// </summary>
        private string getCategoryLabel(ShopCategory category)
        {
            switch (category)
            {
                case ShopCategory.Event:
                    return L10n.getText("txt_ui_shop_event");
                case ShopCategory.Cash:
                    return L10n.getText("txt_ui_shop_cash");
                case ShopCategory.Supporter:
                    return L10n.getText("txt_ui_shop_supporter");
                case ShopCategory.Gold:
                    return L10n.getText("txt_ui_shop_gold");
                case ShopCategory.Item:
                    return L10n.getText("txt_ui_shop_item");
                case ShopCategory.Equipment:
                    return L10n.getText("txt_ui_shop_equipment");
                case ShopCategory.ManaShard:
                    return L10n.getText("txt_ui_manashard");
                case ShopCategory.ExpPotion:
                    return L10n.getText("txt_ui_shop_exp");
                default:
                    return string.Empty;
            }

        }

        /// <summary>
        /// Unlisted categories get an empty sprite name.
        /// </summary>
        private string getCategoryIconName(ShopCategory category)
        {
            switch (category)
            {
                case ShopCategory.Event:
                    return "Shop_Package";
                case ShopCategory.Cash:
                    return "Shop_Carrot";
                case ShopCategory.Supporter:
                    return "Shop_Summon";
                case ShopCategory.Gold:
                    return "Shop_Gold";
                case ShopCategory.Item:
                    return "Shop_Item";
                case ShopCategory.Equipment:
                    return "Shop_LegendEquip";
                case ShopCategory.ManaShard:
                    return "Shop_ManaShard";
                case ShopCategory.ExpPotion:
                    return "Shop_EXP";
                default:
                    return string.Empty;
            }
        }
    }
}
