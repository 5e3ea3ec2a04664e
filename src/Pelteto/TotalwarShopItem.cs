/*
 * Shows one shop entry for a totalwar shop: setItem takes a shop template and how many have
 * already been sold, fills icon, grade, amount, price, remaining-count and optional label widgets,
 * and stores both values. gevClicked later hands that same template and sold count to every
 * subscriber of eventpurchaseItem. The shopCode and targetCode properties read the stored
 * template, so they only work after setItem has succeeded.
 */
using UnityEngine;

namespace Pelteto
{
    public class TotalwarShopItem : MonoBehaviour
    {
        /** Shop item template. */
        private TotalwarShopTemplate _shopItemTemp;
        /** sell count */
        public int _sellCount;

        /** GameObject linker variables. */
        [System.Serializable]
        public struct GUITotalwarShopItem
        {
            public UISprite itemIcon;
            public UILabel itemAmount;
            public UISprite itemGrade;

            public UILabel prefixType;

            public UILabel itemSellCount;
            public GameObject itemSoldOut;

            public UILabel priceLabel;

            public UIButton buyButton;
            public UISprite buySprite;
        }
        // @Member variables.
        [SerializeField]
        private GUITotalwarShopItem guiLinker;

        /** purchase event delegate */
        public event System.Action<TotalwarShopTemplate, int> eventpurchaseItem = (shopItemTemp, count) => { };


        /** shop code. */
        public DataCode.Value shopCode
        {
            get { return _shopItemTemp.totalwarShopCode; }
        }
        public DataCode.Value targetCode
        {
            get { return _shopItemTemp.targetItemCode; }
        }

        public void setItem(TotalwarShopTemplate shopItemTemp, int sellCount)
        {
            // A null template leaves every widget and the stored state as they were.
            if (shopItemTemp == null)
            {
                return;
            }

            _shopItemTemp = shopItemTemp;
            _sellCount = sellCount;

            DataCode.Value itemCode = _shopItemTemp.targetItemCode;
            guiLinker.itemIcon.atlas = ContentHelper.Item.getAtlas(itemCode);
            guiLinker.itemIcon.spriteName = ContentHelper.Item.getIconName(itemCode);
            guiLinker.itemGrade.spriteName = ContentHelper.Item.getGradeSpriteName(itemCode);

            guiLinker.itemAmount.text = string.Format("x{0}", L10n.toIntString(_shopItemTemp.shopItemAmount));
            // A stack of one needs no count, so the amount label is hidden; for example, an amount
            // of 1 shows no "x1".
            if (_shopItemTemp.shopItemAmount <= 1)
            {
                guiLinker.itemAmount.enabled = false;
            }


            guiLinker.priceLabel.text = L10n.toIntString(_shopItemTemp.shopItemPrice);

            // Remaining stock is the template's sell limit minus the sold count; for example, a
            // limit of 5 with 5 sold gives 0 and takes the sold-out branch.
            int _currentCount = (int)shopItemTemp.shopItemSellCount - _sellCount;
            if ( _currentCount <= 0 )
            {
                guiLinker.itemSoldOut.SetActive(true);
                guiLinker.itemSellCount.gameObject.SetActive(false);
                // Disabling the button component stops purchases from the widget; the sprite swap
                // gives the disabled look.
                guiLinker.buyButton.enabled = false;
                guiLinker.buySprite.spriteName = "F_BTN04";
            }
            else
            {
                guiLinker.itemSoldOut.SetActive(false);
                guiLinker.buyButton.enabled = true;
                guiLinker.buySprite.spriteName = "REN_Sub_BTN1";
           
                guiLinker.itemSellCount.gameObject.SetActive(true);
                guiLinker.itemSellCount.text = string.Format(L10n.getText("txt_ui_totalwar_shop_remaincount"), _currentCount.ToString());
            }

            // 전용 아이템 라벨 설정
            var tableData = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(shopItemTemp.targetItemCode);
            // With no consumable template for the target, the method ends here and the label's
            // active state is left as it was.
            if (tableData == null)
            {
                return;
            }
            // Only items whose second effect code matches this key show the extra label text,
            // taken from the item's localized sub-description.
            if (tableData.entry.effect_code_2 == "totalwar_shop_label_text")
            {
                string _labelText = L10n.getDataCodeSubDesc(tableData.consumableItemCode);
                guiLinker.prefixType.gameObject.SetActive(true);
                guiLinker.prefixType.text = _labelText;
            }
            else
            {
                guiLinker.prefixType.gameObject.SetActive(false);
            }
        }

        public void gevClicked()
        {
            // Before setItem has stored a template there is nothing to buy, so clicks are ignored.
            if (_shopItemTemp == null)
            {
                return;
            }

            eventpurchaseItem(_shopItemTemp, _sellCount);
        }
    }
}
