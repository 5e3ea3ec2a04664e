/*
 * Shows one equipment shop entry: its icon, description, level-formatted name and a single price.
 * The price amount comes from a per-level price table, chosen by payment method and equipment
 * category. updateShopItem resolves the shop template once and caches it. setItemInfoByLevel can
 * then be called again with another level to refresh only the name and price. Clicking raises
 * eventPurchasePopup with the item code.
 */
using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class EquipShopItemIcon : MonoBehaviour
    {
        [SerializeField] private GUIShopItemIcon guiLinker;

        /// <summary>
        /// Assigned before the template lookup, so it holds the new code even when that lookup
        /// fails.
        /// </summary>
        public DataCode.Value thisItemCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Starts with an empty handler, so gevClicked can raise the event safely when nothing has
        /// subscribed.
        /// </summary>
        public event Action<DataCode.Value> eventPurchasePopup = (DataCode.Value shopItemCode) => {};

        /// <summary>
        /// Cached by updateShopItem. While it is null, setItemInfoByLevel and getPrice do nothing
        /// or return 0.
        /// </summary>
        private ShopItemTemplate _thisItemTemplate;

        public void updateShopItem(Pelteto.Protocol.ShopItemInfo shopItemInfo, int level, EquipShopCategory type)
        {
            thisItemCode = shopItemInfo.shopItemDataCode;
            
            var shopItemTemplate = ShopItemTable.instance.getTemplate(thisItemCode);
            _thisItemTemplate = shopItemTemplate;
            // With no template, the method stops here, and every widget keeps whatever the
            // previous item left in it.
            if(null == _thisItemTemplate)
                return;

            // The package detail button appears only when the target item's code subtype is
            // Package. The new and hot badges are always hidden for equipment.
            guiLinker.packageDetailInfoButton.SetActive(DataCode.getCodeType(shopItemTemplate.targetItemCode) == DataCode.SubType.Package);
            guiLinker.newIcon.SetActive(false);
            guiLinker.hotProduct.SetActive(false);

            setItemSprite(shopItemTemplate);

            guiLinker.itemDesc.text = L10n.getDataCodeDesc(thisItemCode);
            setItemInfoByLevel(level, type);
        }

        public void setItemInfoByLevel(int level, EquipShopCategory type)
        {
            if(_thisItemTemplate == null)
                return;

            setItemPaymentInfo(_thisItemTemplate, level, type);
            // The localized item name acts as a format string, with the level as its {0} argument.
            guiLinker.itemName.text = string.Format(L10n.getDataCodeName(_thisItemTemplate.shopItemCode), level);
        }

        private void setItemSprite(ShopItemTemplate shopItemTemplate)
        {
            guiLinker.itemIcon.atlas = ResourceManager.instance.loadAtlas(shopItemTemplate.atlasName);
            guiLinker.itemIcon.spriteName = shopItemTemplate.iconName;
        }

        /// <summary>
        /// The price layout is always single-payment. Its default position shifts right by half the
        /// payment icon's width (a 40-pixel icon gives x = 20). If an entry in singlePaymentOffset
        /// matches the payment method, the first match replaces that position with its own x and y.
        /// </summary>
        private void setItemPaymentInfo(ShopItemTemplate shopItemTemplate, int level, EquipShopCategory type)
        {
            guiLinker.singlePaymentObject.SetActive(true);
            guiLinker.multiPaymentObject.SetActive(false);
            guiLinker.singlePaymentInfo.itemCost.text = L10n.toIntString(getPrice(level, type));
            guiLinker.singlePaymentInfo.paymentIcon.enabled = true;  
            guiLinker.singlePaymentInfo.paymentIcon.atlas = ResourceManager.instance.loadAtlas("etcItem");
            guiLinker.singlePaymentInfo.paymentIcon.spriteName = IconPayment.getPaymentIcon(shopItemTemplate.paymentMethod);
            guiLinker.singlePaymentObject.transform.localPosition = new Vector3(guiLinker.singlePaymentInfo.paymentIcon.width * 0.5f, 0f);
            
            if(guiLinker.singlePaymentOffset.Length > 0)
            {
                for(int i = 0, iend=guiLinker.singlePaymentOffset.Length; i < iend; i++)
                {
                    if(shopItemTemplate.paymentMethod == guiLinker.singlePaymentOffset[i].paymentMethod)
                    {
                        guiLinker.singlePaymentObject.transform.localPosition = new Vector3(guiLinker.singlePaymentOffset[i].offset.x, guiLinker.singlePaymentOffset[i].offset.y, 0f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Gold uses the gold columns and RaidCoin uses the raid columns. Any other payment method
        /// falls through to the shard columns in getLegendPrice.
        /// </summary>
        private uint getPrice(int level, EquipShopCategory type)
        {
            if (_thisItemTemplate == null)
            {
                return 0;
            }

            if (_thisItemTemplate.paymentMethod == PaymentMethod.Gold)
            {
                return this.getNormalPrice(level, type);
            }
            else if (_thisItemTemplate.paymentMethod == PaymentMethod.RaidCoin)
            {
                return this.getRaidPrice(level, type);
            }
            else
            {
                return this.getLegendPrice(level, type);
            }
        }

        /// <summary>
        /// Each price helper reads the row for the level and then the column for the category. A
        /// missing row, or a category other than the four listed, yields 0.
        /// </summary>
        private uint getNormalPrice(int level, EquipShopCategory type)
        {
            var template = EquipShopPriceTable.instance.getTemplateByLevel(level);
            if (template != null)
            {
                switch (type)
                {
                    case EquipShopCategory.Weapon:
                        return template.goldWeapon;
                    case EquipShopCategory.SubWeapon:
                        return template.goldSubweapon;
                    case EquipShopCategory.Defence:
                        return template.goldGear;
                    case EquipShopCategory.Accessory:
                        return template.goldAccessary;
                }
            }

            return 0;
        }

        private uint getLegendPrice(int level, EquipShopCategory type)
        {
            // Same lookup as getNormalPrice, but it reads the shard columns.
            var template = EquipShopPriceTable.instance.getTemplateByLevel(level);
            if (template != null)
            {
                switch (type)
                {
                    case EquipShopCategory.Weapon:
                        return template.shardWeapon;
                    case EquipShopCategory.SubWeapon:
                        return template.shardSubweapon;
                    case EquipShopCategory.Defence:
                        return template.shardGear;
                    case EquipShopCategory.Accessory:
                        return template.shardAccessary;
                }
            }

            return 0;
        }

        private uint getRaidPrice(int level, EquipShopCategory type)
        {
            // Same lookup as getNormalPrice, but it reads the raid columns.
            var template = EquipShopPriceTable.instance.getTemplateByLevel(level);
            if (template != null)
            {
                switch (type)
                {
                    case EquipShopCategory.Weapon:
                        return template.raidWeapon;
                    case EquipShopCategory.SubWeapon:
                        return template.raidSubweapon;
                    case EquipShopCategory.Defence:
                        return template.raidGear;
                    case EquipShopCategory.Accessory:
                        return template.raidAccessary;
                }
            }

            return 0;
        }

        public void gevClicked()
        {
            this.eventPurchasePopup(thisItemCode);
        }

        public void gevShowDetailInfo()
        {
        }
    }
} // namespace Pelteto
