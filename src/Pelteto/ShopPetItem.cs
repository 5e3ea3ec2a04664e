/*
 * Displays one pet entry in the shop and forwards a purchase request when it is clicked.
 * updateShopItem must run first: it stores the item info, looks up the shop template by its data
 * code, and fills the icon texture and up to two price rows. gevClicked looks the template up
 * again and refuses a raid ticket purchase that would reach the stack cap, showing an OK message.
 * Any other click raises eventPurchasePopup with no discount flag and a ratio of 1.
 */
using UnityEngine;
using Pelteto.Protocol;
using System;

namespace Pelteto
{
    public class ShopPetItem : MonoBehaviour
    {
        //---------------------------------------------------------------------------------------------------
        // Inspector members.
        //---------------------------------------------------------------------------------------------------
        [SerializeField]
        private GUIShopPetItem guiLinker;

        //---------------------------------------------------------------------------------------------------
        // public members methods.
        //---------------------------------------------------------------------------------------------------

        /// Shop shopItem information
        private Pelteto.Protocol.ShopItemInfo _shopItemInfo;
        private int _index;
        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscriber does not
        /// throw.
        /// </summary>
        public event Action<DataCode.Value, bool, int> eventPurchasePopup = (shopItemCode, hasDiscount, ratio) =>{};
        public event Action<int> eventDestroyThis = (index) => {};
        public void setIndex(int index)
        {
            _index = index;
        }

        // Updates this shop item
        public void updateShopItem(ShopItemInfo shopItemInfo, DateTime utcNow)
        {
            _shopItemInfo = shopItemInfo;
            
            var templateShopItem = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance.getTemplate (_shopItemInfo.shopItemDataCode);
		    
            this.setPet(templateShopItem);
		    this.setItemPaymentInfos(templateShopItem);
        }
        
        // Sets the pet.
        private void setPet( ShopItemTemplate shopItemTemplate )
        {
            guiLinker.itemTexture.mainTexture = MonoSingleton<ResourceManager>.instance.loadShopTexture(shopItemTemplate.iconName);
        }

        // Sets the ItemPaymentInfos.
        private void setItemPaymentInfos( ShopItemTemplate shopItemTemplate )
        {
            // Sets the paymentInfo of primary features.
            guiLinker.paymentInfos[0].itemCost.text = L10n.toIntString( shopItemTemplate.itemCost );
            // Row 0 always shows the primary price, and row 1 is always written, so paymentInfos
            // needs at least two entries.
            guiLinker.paymentInfos[0].paymentIcon.enabled = true;
            guiLinker.paymentInfos[0].paymentIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas( "etcItem" );
            guiLinker.paymentInfos[0].paymentIcon.spriteName = IconPayment.getPaymentIcon( shopItemTemplate.paymentMethod );

            // Sets the paymentInfo of secondary features.
            if( shopItemTemplate.hasSubPaymentMethod )
            {
                // With a second payment method, row 1 repeats row 0's setup using itemCost2 and
                // paymentMethod2.
                guiLinker.paymentInfos[1].itemCost.text = L10n.toIntString( shopItemTemplate.itemCost2 );
                guiLinker.paymentInfos[1].paymentIcon.enabled = true;
                guiLinker.paymentInfos[1].paymentIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas( "etcItem" );
                guiLinker.paymentInfos[1].paymentIcon.spriteName = IconPayment.getPaymentIcon( shopItemTemplate.paymentMethod2 );
            }
            else
            {
                // Without one, row 1 is blanked and its icon disabled, so a price from an earlier
                // update does not stay visible.
                guiLinker.paymentInfos[1].itemCost.text = string.Empty;
                guiLinker.paymentInfos[1].paymentIcon.enabled = false;
            }
        }
        //---------------------------------------------------------------------------------------------------
        // Event methods.
        //---------------------------------------------------------------------------------------------------
        // Occurs when click.
        public void gevClicked()
        {
		    // Needs _shopItemInfo from updateShopItem; the template is read again here instead of
		    // being kept from the update.
		    ShopItemTemplate templateShopItem = BaseDataTable< ShopItemTable, ShopItemTemplate, DataCode.Value >.instance.getTemplate (_shopItemInfo.shopItemDataCode);
		    DataCode.Value itemCode = (DataCode.Value)templateShopItem.entry.target_item_code;

		    if( PropertyTable.raidTicketCode == itemCode )
		    {
			    var templateStackItem = BaseDataTable< ConsumableItemTable, ConsumableItemTemplate, DataCode.Value >.instance.getTemplate( PropertyTable.raidTicketCode );
			    uint CANNOT_BUY_TICKET_CAPACITY = templateStackItem.entry.max_stack_count;
			    uint currentTicket = Singleton<Account>.instance.raidTicket;

			    // Refused when the account already holds the cap, or when the pack would bring the
			    // total to the cap or above. Example: cap 10 and holding 7, a pack of 3 gives 10
			    // and is refused, while a pack of 2 gives 9 and goes through.
			    if( CANNOT_BUY_TICKET_CAPACITY <= currentTicket
			       ||  CANNOT_BUY_TICKET_CAPACITY <= currentTicket + templateShopItem.entry.item_count )
			    {
				    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_mxg_cant_buy_have_full"),null);
				    return;
			    }
		    }

			// Reached by every non-ticket item and by tickets that stay under the cap.
			eventPurchasePopup( _shopItemInfo.shopItemDataCode, false, 1 );
		}
        
        //---------------------------------------------------------------------------------------------------
        [Serializable]
        public struct GUIShopPetItem
        {
            public UITexture itemTexture;       // Item Texture
            public GUIPaymentInfo[] paymentInfos;       //Price info
        }
    }
}
