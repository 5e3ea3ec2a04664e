/*
 * Drives one general shop entry. It shows the icon, name, description or remaining purchase count,
 * and badges. It shows the price as single, dual or store-priced real-money payment. It also
 * tracks three timers: a sale window, a discount window and a free-claim cooldown. updateShopItem
 * copies what it needs from the ShopItemInfo and template into fields. The owner then calls
 * needUpdateShopItemTime repeatedly with the current UTC time. Each call refreshes progress bars
 * and labels, swaps between discounted and original prices, switches the price to free once the
 * cooldown ends, and raises eventDestroyThis with the index from setIndex once the sale window is
 * over. gevClicked checks for sold-out items and raid ticket capacity before raising
 * eventPurchasePopup.
 */
using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    public class ShopItemIcon : MonoBehaviour
    {
        [SerializeField] private GUIShopItemIcon guiLinker;

        public DataCode.Value thisItemCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Both events start with empty handlers, so they can be raised safely when nothing has
        /// subscribed.
        /// </summary>
        public event Action<DataCode.Value, bool, int> eventPurchasePopup = (DataCode.Value shopItemCode, bool hasDiscount, int ratio) => {};
        public event Action<int> eventDestroyThis = (int index) => {};

        /// <summary>
        /// Set to true by checkFreeProgress once the cooldown has run out. Nothing in this class
        /// sets it back to false.
        /// </summary>
        public bool isFreeItemReady;

        public delegate void dShowPackageItemList(DataCode.Value shopItemCode);

        /// <summary>
        /// Has no default value. It must be assigned before gevShowDetailInfo is called.
        /// </summary>
        public dShowPackageItemList showPackageItemList;

        /// <summary>
        /// Chooses between the main-plus-sub payment layout and the single layout, both when prices
        /// are first shown and when discounts are applied.
        /// </summary>
        private bool _hasMultiplePayment;
        private bool _isSoldout;

        private bool _hasCoolTime;
        /// <summary>
        /// Cooldown length built from the template's value in minutes. getFreeTicks reads it, so it
        /// must be set before getFreeTicks runs.
        /// </summary>
        private TimeSpan _coolTimeTicks;

        private bool _hasStartEndTime;
        /// <summary>
        /// Passed to the purchase popup so it knows whether the discounted price applies.
        /// </summary>
        private bool _isOnDiscount;
        private bool _hasDiscountTime;

        private int _discountRatio;
        private uint _originalCost;
        private uint _originalCost2;

        /// <summary>
        /// These MinValue defaults are only read when the matching has-flag is true, in which case
        /// they have already been overwritten.
        /// </summary>
        private DateTime _startTime = DateTime.MinValue;
        private DateTime _endTime = DateTime.MinValue;
        private DateTime _discountStartTime = DateTime.MinValue;
        private DateTime _discountEndTime = DateTime.MinValue;

        /// <summary>
        /// Used only as the argument of eventDestroyThis, so the owner can tell which entry
        /// expired.
        /// </summary>
        private int _index;

        public void setIndex(int index)
        {
            this._index = index;
        }

        /// <summary>
        /// The order matters here. The cooldown is set before _hasMultiplePayment because that
        /// check calls getFreeTicks. _hasMultiplePayment is set before setItemPaymentInfo because
        /// that method chooses the layout from it.
        /// </summary>
        public void updateShopItem(Pelteto.Protocol.ShopItemInfo shopItemInfo, DateTime utcNow)
        {
            this.thisItemCode = shopItemInfo.shopItemDataCode;
            var shopItemTemplate = ShopItemTable.instance.getTemplate(this.thisItemCode);

            this.guiLinker.packageDetailInfoButton.SetActive(DataCode.getCodeType(shopItemTemplate.targetItemCode) == DataCode.SubType.Package);
            this.guiLinker.newIcon.SetActive(shopItemInfo.isNew(utcNow));

            this.setStartEndTime(shopItemInfo, utcNow);
            this.setDiscountTime (shopItemInfo, utcNow, shopItemTemplate);

            this.guiLinker.hotProduct.SetActive(shopItemInfo.isHotItem);

            this.setItemSprite(shopItemTemplate);
            this.setBuyLimitInfo(shopItemInfo);

			// A real-money item with a store product id never uses a cooldown. Every other item
			// takes the cooldown flag from its template.
			if (shopItemTemplate.paymentMethod == PaymentMethod.RealMoney && false == string.IsNullOrEmpty(shopItemTemplate.productId))
			{
				this._hasCoolTime = false;
			}
			else
			{
				this._hasCoolTime = shopItemTemplate.hasCooltime;
			}
			
            if (this._hasCoolTime)
            {
                // The template's cooldown counts minutes, so a value of 30 gives a 30-minute span.
                this._coolTimeTicks = new TimeSpan(0, shopItemTemplate.getCooltime, 0);
            }

            // Dual payment applies only when the template has a sub-payment method and either
            // there is no cooldown or the cooldown is still running (free ticks greater than
            // zero).
            this._hasMultiplePayment = shopItemTemplate.hasSubPaymentMethod && (_hasCoolTime == false || getFreeTicks(utcNow) > 0);
            
            // This reads the template's flag directly, so a real-money store product with
            // hasCooltime still gets the progress-bar layout even though _hasCoolTime is false.
            this.showFreeProgressBar(shopItemTemplate.hasCooltime);

            this.setItemPaymentInfo(shopItemTemplate);
        }

        private void setStartEndTime(Pelteto.Protocol.ShopItemInfo shopItemInfo, DateTime utcNow)
        {
            this._hasStartEndTime = shopItemInfo.hasStartEndTime;
            // The limited-time badge shows only when the item has a sale window and is on sale at
            // utcNow.
            this.guiLinker.limitedTimeProduct.SetActive(this._hasStartEndTime && shopItemInfo.isOnShop(utcNow));
            if (this._hasStartEndTime)
            {
                this._startTime = shopItemInfo.startTime;
                this._endTime = shopItemInfo.endTime;
            }
        }

        private void setDiscountTime(Pelteto.Protocol.ShopItemInfo shopItemInfo, DateTime utcNow, ShopItemTemplate shopItemTemplate)
        {
			// Store-priced real-money products skip discounts completely, and this return leaves
			// the sale badge as it was.
			if (shopItemTemplate.paymentMethod == PaymentMethod.RealMoney && false == string.IsNullOrEmpty(shopItemTemplate.productId))
			{
				this._hasDiscountTime = false;
				return;
			}
			
            this._hasDiscountTime = shopItemInfo.hasDiscount;
            this.guiLinker.saleProduct.SetActive(_hasDiscountTime && shopItemInfo.isOnDiscount(utcNow));
            if (this._hasDiscountTime)
            {
                this._discountStartTime = shopItemInfo.discountStartTime;
                this._discountEndTime = shopItemInfo.discountEndTime;
                // The ratio and both base costs are copied here so checkDiscountProgress can later
                // switch between discounted and original prices without the template.
                this._discountRatio = shopItemInfo.discount;
                this._originalCost = shopItemTemplate.itemCost;
                this._originalCost2 = shopItemTemplate.itemCost2;
            }
        }

        private void setItemSprite(ShopItemTemplate shopItemTemplate)
        {
            this.guiLinker.itemIcon.atlas = ResourceManager.instance.loadAtlas(shopItemTemplate.atlasName);
            this.guiLinker.itemIcon.spriteName = shopItemTemplate.iconName;
            if(null != this.guiLinker.itemName)
                this.guiLinker.itemName.text = L10n.getDataCodeName(shopItemTemplate.shopItemCode);
        }

        /// <summary>
        /// Example: a limit of 3 with 1 already bought shows 2 of 3 remaining. The item counts as
        /// sold out only when the remainder is exactly 0. A limit of 0 or less means no limit, and
        /// the plain description is shown instead.
        /// </summary>
        private void setBuyLimitInfo(Pelteto.Protocol.ShopItemInfo shopItemInfo)
        {
            if (0 < shopItemInfo.buylimit)
            {
                int buyLimit = shopItemInfo.buylimit;
                // Items the account has never bought are not in shopbuyItemList, so their count
                // defaults to 0.
                int buyCount = (Account.instance.shopbuyItemList.ContainsKey(this.thisItemCode) ? Account.instance.shopbuyItemList[this.thisItemCode].buycount : 0);
                int remainBuyCount = buyLimit - buyCount;

                if (remainBuyCount == 0)
                {
                    _isSoldout = true;
                }
                else
                {
                    _isSoldout = false;
                }
                if(null != this.guiLinker.itemDesc)
                    this.guiLinker.itemDesc.text = string.Format(L10n.getText("txt_ui_shop_buycount"), remainBuyCount, buyLimit);
            }
            else
            {
                if(null != this.guiLinker.itemDesc)
                    this.guiLinker.itemDesc.text = L10n.getDataCodeDesc(this.thisItemCode);

                _isSoldout = false;
            }
        }

        /// <summary>
        /// In the single layout, the default position and the offset lookup work as in the
        /// equipment shop icon: half the icon's width, then the first offset entry matching the
        /// payment method.
        /// </summary>
        private void setItemPaymentInfo(ShopItemTemplate shopItemTemplate)
        {
            if (_hasMultiplePayment == false)
            {
                this.guiLinker.singlePaymentObject.SetActive(true);
                this.guiLinker.multiPaymentObject.SetActive(false);
				if (shopItemTemplate.paymentMethod == PaymentMethod.RealMoney && false == string.IsNullOrEmpty(shopItemTemplate.productId))
				{
					setInAppPurchaseProductInfo(shopItemTemplate);
				}
				else
				{
					this.guiLinker.singlePaymentInfo.itemCost.text = L10n.toIntString(shopItemTemplate.itemCost);
					this.guiLinker.singlePaymentInfo.paymentIcon.enabled = true;  
					this.guiLinker.singlePaymentInfo.paymentIcon.atlas = ResourceManager.instance.loadAtlas("etcItem");
					this.guiLinker.singlePaymentInfo.paymentIcon.spriteName = IconPayment.getPaymentIcon(shopItemTemplate.paymentMethod);
					this.guiLinker.singlePaymentObject.transform.localPosition = new Vector3(this.guiLinker.singlePaymentInfo.paymentIcon.width * 0.5f, 0f);
					
					if(guiLinker.singlePaymentOffset.Length > 0)
					{
						for(int i = 0, iend=guiLinker.singlePaymentOffset.Length; i < iend; i++)
						{
							if(shopItemTemplate.paymentMethod == guiLinker.singlePaymentOffset[i].paymentMethod)
							{
								this.guiLinker.singlePaymentObject.transform.localPosition = new Vector3(guiLinker.singlePaymentOffset[i].offset.x, guiLinker.singlePaymentOffset[i].offset.y, 0f);
								break;
							}
						}
					}
				}
            }
            else
            {
                // The dual layout shows the main method with itemCost and the sub method with
                // itemCost2. Each gets its own icon from the shared atlas.
                this.guiLinker.singlePaymentObject.SetActive(false);
                this.guiLinker.multiPaymentObject.SetActive(true);    

                this.guiLinker.mainPaymentInfo.paymentIcon.enabled = true;  
                this.guiLinker.mainPaymentInfo.paymentIcon.atlas = ResourceManager.instance.loadAtlas("etcItem");
                this.guiLinker.mainPaymentInfo.paymentIcon.spriteName = IconPayment.getPaymentIcon(shopItemTemplate.paymentMethod);
                this.guiLinker.mainPaymentInfo.itemCost.text = L10n.toIntString(shopItemTemplate.itemCost);


                this.guiLinker.subPaymentInfo.paymentIcon.enabled = true;
                this.guiLinker.subPaymentInfo.paymentIcon.atlas = ResourceManager.instance.loadAtlas("etcItem");
                this.guiLinker.subPaymentInfo.paymentIcon.spriteName = IconPayment.getPaymentIcon(shopItemTemplate.paymentMethod2);
                this.guiLinker.subPaymentInfo.itemCost.text = L10n.toIntString(shopItemTemplate.itemCost2);
            }
        }

		/// <summary>
		/// The payment icon is hidden and the price is placed at the origin, unless an offset entry
		/// exists for the real-money method. The price text then comes from the store. If the store
		/// manager is missing or not yet initialized, the method returns and the previous text
		/// stays. A missing product or missing metadata writes a message containing the product id
		/// instead of a price.
		/// </summary>
		private void setInAppPurchaseProductInfo(ShopItemTemplate shopItemTemplate)
		{
			this.guiLinker.singlePaymentInfo.paymentIcon.enabled = false;
			this.guiLinker.singlePaymentObject.transform.localPosition = Vector.zero3;
			
			if(guiLinker.singlePaymentOffset.Length > 0)
			{
				for(int i = 0, iend=guiLinker.singlePaymentOffset.Length; i < iend; i++)
				{
					if(ShopItemTable.Entry.PAYMENT_METHOD_REAL == guiLinker.singlePaymentOffset[i].paymentMethod)
					{
						this.guiLinker.singlePaymentObject.transform.localPosition = new Vector3(guiLinker.singlePaymentOffset[i].offset.x, guiLinker.singlePaymentOffset[i].offset.y, 0f);
						break;
					}
				}
			}
			
			string productId = shopItemTemplate.productId;
            var storeManager = InAppPurchaseManager.instance;
            if (null == storeManager)
                return;

            if (false == storeManager.isInitialized)
                return;

            var product = storeManager.storeController.products.WithID(productId);
			if (null == product)
			{
				this.guiLinker.singlePaymentInfo.itemCost.text = productId + " is null";
				return;
			}
			
			if (null == product.metadata)
			{
				this.guiLinker.singlePaymentInfo.itemCost.text = productId + " metadata is null";
				return;
			}
			
			// For KRW the price is formatted with thousands separators, so 12000 becomes "12,000"
			// after the symbol. This also writes the static currencySymbol shared across the
			// class. Other currencies use the store's own localized price string.
			if( PropertyTable.IsoCurrencyCodeKRW == product.metadata.isoCurrencyCode )
			{
                decimal price = product.metadata.localizedPrice;
                InAppPurchaseManager.currencySymbol = "₩";
                this.guiLinker.singlePaymentInfo.itemCost.text = InAppPurchaseManager.currencySymbol + string.Format("{0:##,##0}", price);
			}
			else
			{
				this.guiLinker.singlePaymentInfo.itemCost.text = product.metadata.localizedPriceString;
			}
		}

        /// <summary>
        /// Switches the description label between two serialized layouts, with and without room for
        /// the free-claim progress bar: pivot, height and vertical position.
        /// </summary>
        private void showFreeProgressBar(bool needProgressBar)
        {
            if (needProgressBar == true)
            { 
                this.guiLinker.freeSummon.SetActive(true);
                this.guiLinker.itemDesc.pivot = this.guiLinker.itemDescPivot_WithProgressBar;
                this.guiLinker.itemDesc.height = this.guiLinker.itemDescHeight_WithProgressBar;
                this.guiLinker.itemDesc.transform.localPosition = new Vector3(0, this.guiLinker.itemDescPosY_WithProgressBar, 0f);
            }
            else
            {
                this.guiLinker.freeSummon.SetActive(false);
                this.guiLinker.itemDesc.pivot = this.guiLinker.itemDescPivot_NoProgressBar;
                this.guiLinker.itemDesc.height = this.guiLinker.itemDescHeight_NoProgressBar;
                this.guiLinker.itemDesc.transform.localPosition = new Vector3(0, this.guiLinker.itemDescPosY_NoProgressBar, 0f);
            }
        }

        /// <summary>
        /// Returns true when there is no sale window to track. Otherwise the bar shows remaining
        /// time as a share of the window, so a 7-day window with 1 day left shows about 0.14. Once
        /// the end time has passed, every call raises eventDestroyThis and returns true.
        /// </summary>
        private bool checkLimitProgress(DateTime utcNow)
        {
            if (_hasStartEndTime == false)
            {
                return true;
            }

            long totalTerm = _endTime.Subtract(_startTime).Ticks;
            long currentTime = _endTime.ToUniversalTime().Subtract(utcNow).Ticks;

            this.guiLinker.limitedTimeProgress.value = (float)currentTime / (float)totalTerm;
            this.guiLinker.limitedTimeLabel.text = GUITime.tickToTimeStringForShop(currentTime);

            if (currentTime < 0)
            {
                eventDestroyThis(this._index);
            }

            return currentTime < 0;
        }

        /// <summary>
        /// Applies the discount only while the remaining time is at least 0 and shorter than the
        /// whole window. If the remaining time is the full length or more, the window has not
        /// begun, so a 10-hour discount with 12 hours left still shows the original price. Returns
        /// true when there is no discount or the discount has ended.
        /// </summary>
        private bool checkDiscountProgress(DateTime utcNow)
        {
            if (_hasDiscountTime == false)
            {
                return true;
            }

            long totalTerm = _discountEndTime.Subtract(_discountStartTime).Ticks;
            long currentTime = _discountEndTime.ToUniversalTime().Subtract(utcNow).Ticks;

            this.guiLinker.saleTimeProgress.value = (float)currentTime / (float)totalTerm;
            this.guiLinker.saleTimeLabel.text = GUITime.tickToTimeStringForShop(currentTime);

            if (currentTime < 0 || totalTerm <= currentTime)
            {
                disapplyDiscount();
            }
            else
            {
                applyDiscount();
            }

            return currentTime < 0;
        }

        /// <summary>
        /// The label text is the ratio with a percent sign, so a ratio of 20 shows "20%".
        /// </summary>
        private void applyDiscount()
        {
            this.guiLinker.saleProduct.SetActive(true);

            this.guiLinker.saleRatioLabel.text = _discountRatio + "%";

            this._isOnDiscount = true;

            if (_hasMultiplePayment == false)
            {
                this.guiLinker.singlePaymentInfo.itemCost.text = L10n.toIntString(getDiscountedPrice(_originalCost, _discountRatio));
            }
            else
            {
                this.guiLinker.mainPaymentInfo.itemCost.text = L10n.toIntString(getDiscountedPrice(_originalCost, _discountRatio));
                this.guiLinker.subPaymentInfo.itemCost.text = L10n.toIntString(getDiscountedPrice(_originalCost2, _discountRatio));
            }

        }

        /// <summary>
        /// Works out cost × (100 − ratio) / 100 in floating point and rounds down. For example,
        /// 1500 at 20 gives 1200, and 999 at 15 gives 849.15, which becomes 849.
        /// </summary>
        private int getDiscountedPrice(uint originalCost, float discountRatio)
        {
            return Mathf.FloorToInt(originalCost * 100 * (100 - discountRatio) / 10000);
        }

        /// <summary>
        /// Restores the base costs captured by setDiscountTime, in whichever payment layout is
        /// active.
        /// </summary>
        private void disapplyDiscount()
        {
            this.guiLinker.saleProduct.SetActive(false);

            this._isOnDiscount = false;

            if (_hasMultiplePayment == false)
            {
                this.guiLinker.singlePaymentInfo.itemCost.text = L10n.toIntString(_originalCost);
            }
            else
            {
                this.guiLinker.mainPaymentInfo.itemCost.text = L10n.toIntString(_originalCost);
                this.guiLinker.subPaymentInfo.itemCost.text = L10n.toIntString(_originalCost2);
            }
        }

        /// <summary>
        /// Returns true when there is no cooldown or it has run out. Once the remaining time goes
        /// negative, the entry switches to a free single-payment display: the icon is hidden, the
        /// real-money offset is used, the price reads the free text and the new badge is shown.
        /// This repeats on every later call.
        /// </summary>
        private bool checkFreeProgress(DateTime utcNow)
        {
            if (_hasCoolTime == false)
            {
                return true;
            }

            long currentTime = getFreeTicks(utcNow);

            if (null != this.guiLinker.timeProgress)
                this.guiLinker.timeProgress.value = (float)currentTime / (float)_coolTimeTicks.Ticks;
            this.guiLinker.freeTime.text = string.Format("{0} {1}", L10n.getText("txt_ui_shop_free_summon_enable"), GUITime.tickToTimeStringForShop(currentTime));

            if (currentTime < 0)
            {
                this.isFreeItemReady = true;
                
                showFreeProgressBar(false);

                this.guiLinker.singlePaymentObject.SetActive(true);
                this.guiLinker.multiPaymentObject.SetActive(false);
                this.guiLinker.singlePaymentInfo.paymentIcon.enabled = false;
                this.guiLinker.singlePaymentObject.transform.localPosition = Vector.zero3;
                if(this.guiLinker.singlePaymentOffset.Length > 0)
                {
                    for(int i = 0, iend=this.guiLinker.singlePaymentOffset.Length; iend > i; ++i)
                    {
                        if(ShopItemTable.Entry.PAYMENT_METHOD_REAL == this.guiLinker.singlePaymentOffset[i].paymentMethod)
                        {
                            this.guiLinker.singlePaymentObject.transform.localPosition = new Vector3(
								this.guiLinker.singlePaymentOffset[i].offset.x
								, this.guiLinker.singlePaymentOffset[i].offset.y
								, 0f);
                            break;
                        }
                    }
                }
                this.guiLinker.singlePaymentInfo.itemCost.text = L10n.getText("txt_ui_free");

                this.guiLinker.newIcon.SetActive(true);
            }

            return currentTime < 0;
        }

        /// <summary>
        /// Adds the cooldown to the account's last claim time for this item and subtracts now. A
        /// claim 20 minutes ago with a 30-minute cooldown leaves 10 minutes of ticks. A negative
        /// result means the cooldown has run out.
        /// </summary>
        private long getFreeTicks(DateTime utcNow)
        {
            DateTime lastReceivedTime = Account.instance.getShopBonusReceivedTime(this.thisItemCode).ToUniversalTime();
            return lastReceivedTime.Add(_coolTimeTicks).Subtract(utcNow).Ticks;
        }

        public bool needUpdateShopItemTime(DateTime utcNow)
        {
            // 모두 true면 아이템을 계속 확인할 필요 없음
            bool limit = checkLimitProgress(utcNow);
            bool discount = checkDiscountProgress(utcNow);
            bool free = checkFreeProgress(utcNow);

            return free == true && limit == true && discount == true;
        }

        private long getDiscountTicks(DateTime utcNow)
        {
            return _discountEndTime.ToUniversalTime().Subtract(utcNow).Ticks;
        }

        /// <summary>
        /// Sold-out items show a message and stop here. For raid tickets, the purchase is blocked
        /// when the current count is already at the stack maximum or the purchase would reach it.
        /// For example, a maximum of 10, holding 8, and an item giving 2 makes 10, so it is
        /// blocked.
        /// </summary>
        public void gevClicked()
        {
            if (true == _isSoldout)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_shop_soldout"), null);
                return;
            }
            ShopItemTemplate shopItemtemplate = ShopItemTable.instance.getTemplate(thisItemCode);
            DataCode.Value goodsCode = (DataCode.Value)shopItemtemplate.entry.target_item_code;

            if (PropertyTable.raidTicketCode == goodsCode)
            {
                ConsumableItemTemplate consumableItemtemplate = ConsumableItemTable.instance.getTemplate(PropertyTable.raidTicketCode);
                uint maxCount = consumableItemtemplate.entry.max_stack_count;
                uint currentCount = Account.instance.raidTicket;

                if (maxCount <= currentCount || maxCount <= (currentCount + shopItemtemplate.entry.item_count))
                {
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_mxg_cant_buy_have_full"), null);
                    return;
                }
            }

            // The discount flag and ratio come from the last timer update, so the popup sees the
            // price state currently on screen.
            eventPurchasePopup(thisItemCode, _isOnDiscount, _discountRatio);
        }

        public void gevShowDetailInfo()
        {
            this.showPackageItemList(this.thisItemCode);
        }
    }
} // namespace Pelteto
