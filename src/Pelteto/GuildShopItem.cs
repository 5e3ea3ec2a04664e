/*
 * Fills one slot from a GuildShopTemplate and the count already sold, and keeps both so a click
 * can hand them to eventpurchaseItem. Stock left is the template's sell limit minus the sold
 * count; at zero or below the sold-out cover shows, the button is disabled and the remaining label
 * hidden.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One guild shop slot: shows a template's item, price and remaining stock, and raises
    /// eventpurchaseItem when clicked.
    /// </summary>
    public class GuildShopItem : MonoBehaviour
    {
        [SerializeField] private UISprite itemIcon;
        [SerializeField] private UISprite itemGrade;
        [SerializeField] private UILabel itemAmount;
        [SerializeField] private UILabel itemSellCount;
        [SerializeField] private GameObject itemSoldOut;
        [SerializeField] private UILabel priceLabel;
        [SerializeField] private UIButton buyButton;

        private GuildShopTemplate _shopItemTemp;
        private int _sellCount;

        /// <summary>
        /// Starts with an empty handler, so raising it never meets null.
        /// </summary>
        public event System.Action<GuildShopTemplate, int> eventpurchaseItem = (shopItemTemp, count) => { };

        /// <summary>
        /// Valid only after setItem; before that the template is null and reading throws.
        /// </summary>
        public DataCode.Value shopCode
        {
            get { return _shopItemTemp.guildShopCode; }
        }

        public DataCode.Value targetCode
        {
            get { return _shopItemTemp.targetItemCode; }
        }

        public void setItem(GuildShopTemplate shopItemTemp, int sellCount)
        {
            _shopItemTemp = shopItemTemp;
            _sellCount = sellCount;

            DataCode.Value itemCode = shopItemTemp.targetItemCode;
            itemIcon.atlas = ContentHelper.Item.getAtlas(itemCode);
            itemIcon.spriteName = ContentHelper.Item.getIconName(itemCode);
            itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName(itemCode);
            itemAmount.text = string.Format("x{0}", L10n.toIntString(shopItemTemp.shopItemAmount));
            priceLabel.text = L10n.toIntString(shopItemTemp.shopItemPrice);

            // Computed as long, e.g. a limit of 5 with 3 sold leaves 2 and the label shows 2; with
            // 6 sold it is -1 and the slot reads as sold out.
            long remain = (long)shopItemTemp.shopItemSellCount - sellCount;
            itemSoldOut.SetActive(remain <= 0);
            buyButton.isEnabled = remain > 0;
            itemSellCount.gameObject.SetActive(remain > 0);
            if (remain > 0)
            {
                itemSellCount.text = string.Format(L10n.getText("txt_ui_totalwar_shop_remaincount"), remain.ToString());
            }
        }

        public void gevClicked()
        {
            // A click before setItem does nothing.
            if (_shopItemTemp == null)
            {
                return;
            }
            eventpurchaseItem(_shopItemTemp, _sellCount);
        }
    }
}
