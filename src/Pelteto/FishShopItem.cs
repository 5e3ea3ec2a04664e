/*
 * Shop row for an item bought with fish. setItem stores the shop template and fills the item icon
 * and name. When the payment method is in the fish range, it also shows that fish's small icon and
 * "fish name x cost" in the grade color. A click passes the stored template on through
 * eventSelectFishShopItem.
 */
using UnityEngine;
using System;

namespace Pelteto
{
    public class FishShopItem : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check even with no listeners.
        /// </summary>
        public event Action<ShopItemTemplate> eventSelectFishShopItem = delegate { };

        [SerializeField]
        GUIFishShopItem guiLinker;

        ShopItemTemplate _shopItemTemp = null;

        public void setItem(ShopItemTemplate shopItemTemp)
        {
            //유효한 데이타인지 체크.
            if (shopItemTemp == null)
                return;

            _shopItemTemp = shopItemTemp;

            guiLinker.itemIcon.setItemInfo(_shopItemTemp.targetItemCode);
            guiLinker.itemNameAndAmount.text = L10n.getDataCodeName(_shopItemTemp.shopItemCode);

            PaymentMethod paymentType = _shopItemTemp.paymentMethod;
            // Other payment methods leave the fish icon and cost label as they were.
            if (ContentHelper.Fish.isRange(paymentType))
            {
                DataCode.Value fishCode = ContentHelper.Fish.getFishCode(_shopItemTemp.paymentMethod);

                FishTemplate fishTemp = BaseDataTable<FishTable, FishTemplate, DataCode.Value>.instance.getTemplate(fishCode);
                // An unknown fish returns after the item part is set, leaving the fish fields
                // unchanged.
                if (fishTemp == null)
                    return;
                
                //대표 축약 생선 이미지.
                if (fishTemp.atlasNameSmall.CompareTo(guiLinker.fishIcon.atlas.name) != 0)
                {
                    // The atlas is loaded only when its name differs from the sprite's current
                    // atlas.
                    guiLinker.fishIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(fishTemp.atlasNameSmall);
                }
                guiLinker.fishIcon.spriteName = fishTemp.iconNameSmall;
               //예 : 평어 X 1
                ItemGrade.Value grade = (ItemGrade.Value)fishTemp.grade;
                string tempString = string.Format("{0} x {1}", L10n.getDataCodeName(fishCode), _shopItemTemp.itemCost);
                guiLinker.fishNameAndCost.text = Colors.makeColorNGUIText(tempString, Colors.getGradeColor(grade));
            }
        }

        public void gevClicked()
        {
            // Clicks before a successful setItem are ignored.
            if (_shopItemTemp == null)
                return;

            eventSelectFishShopItem(_shopItemTemp);
        }

        [Serializable]
        public struct GUIFishShopItem
        {
           public ItemIconManager itemIcon;
           public UILabel itemNameAndAmount;
           public UISprite fishIcon;
           public UILabel fishNameAndCost;
        }
    }
}
