/*
 * Shows one event shop slot from an EventShopTemplate and passes that template to a handler when
 * clicked. setItem fills the item icon, grade, name and amount, and the payment icon and price.
 * setCallback keeps a single handler and replaces any earlier one. Both must be called before a
 * click has any effect.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One goods slot of an event shop: the item, its amount and its price in the event currency.
    /// </summary>
    public class EventShopItem : MonoBehaviour
    {
        [SerializeField] private UISprite itemIcon;
        [SerializeField] private UISprite itemGrade;
        [SerializeField] private UILabel itemName;
        [SerializeField] private UILabel itemAmount;
        [SerializeField] private UISprite paymentIcon;
        [SerializeField] private UILabel priceLabel;

        private EventShopTemplate _template;
        private Action<EventShopTemplate> _callback;

        public void setItem(EventShopTemplate template)
        {
            _template = template;

            DataCode.Value itemCode = template.itemTargetCode;
            itemIcon.atlas = ContentHelper.Item.getAtlas(itemCode);
            itemIcon.spriteName = ContentHelper.Item.getIconName(itemCode);
            // The grade frame comes from the item code; only the sprite name is set, not the
            // atlas.
            itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName(itemCode);
            itemName.text = L10n.getDataCodeName(itemCode);
            itemAmount.text = string.Format("x{0}", L10n.toIntString(template.itemAmount));

            // The payment item's icon is shown next to the price, taken from itemCost.
            paymentIcon.atlas = ContentHelper.Item.getAtlas(template.paymentCode);
            paymentIcon.spriteName = ContentHelper.Item.getIconName(template.paymentCode);
            priceLabel.text = L10n.toIntString(template.itemCost);
        }

        public void setCallback(Action<EventShopTemplate> callback)
        {
            _callback = callback;
        }

        public void gevClicked()
        {
            // A click before setItem or setCallback is ignored.
            if (_template != null && _callback != null)
            {
                _callback(_template);
            }
        }
    }
}
