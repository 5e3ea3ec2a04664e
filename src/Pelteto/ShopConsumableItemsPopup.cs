/*
 * Shows the Item shop category filtered to one consumable type and index, and handles purchases
 * from it. update stores the filter and asks the account to fetch shop items, and that fetch calls
 * updateItems to rebuild the grid. Entries whose start time is still ahead are held back and
 * watched by updatePreparedItems. Icons with a cooltime, start/end times or a discount are ticked
 * every half second by updateTimeLimitedItems. A tap on an icon goes through purchaseItemPopup to
 * an in-app purchase or the pay box, then to checkPrice and reqBuyItem, and a successful buy
 * deducts the cost locally and may rebuild the list.
 */
using Pelteto.Protocol;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class ShopConsumableItemsPopup : MonoBehaviour
    {
        /// <summary>
        /// Delegate type for refreshTickCount, invoked with no arguments when the popup closes.
        /// </summary>
        public delegate void dRefreshTicketCount();

        [SerializeField]
        private UIScrollView scrollView;

        [SerializeField]
        private GridController gridController;

        [SerializeField]
        private GameObject prefabShopTooltip;

        private int _targetIndex;

        private Action _callback;

        /// <summary>
        /// Boundary works as a wildcard in isSameConsumableItemType: any consumable type passes,
        /// and only the index is compared.
        /// </summary>
        private ConsumableItemType.Value _targetType = ConsumableItemType.Value.Boundary;

        /// <summary>
        /// Icons whose template has a cooltime; checkItemisFree searches this list to decide
        /// whether a purchase costs nothing.
        /// </summary>
        private List<ShopItemIcon> _freeItems = new List<ShopItemIcon>();

        /// <summary>
        /// Icons still being ticked by updateTimeLimitedItems; an icon is removed once its time
        /// update returns true.
        /// </summary>
        private List<ShopItemIcon> _timelimitedItems = new List<ShopItemIcon>();

        /// <summary>
        /// Scratch buffer reused on each coroutine pass to collect indices first, so nothing is
        /// removed from _timelimitedItems while it is being iterated.
        /// </summary>
        private List<int> _timeLimitedItemIndicesToRemove = new List<int>();

        /// <summary>
        /// Shop entries whose start time is still in the future; they stay off the grid until
        /// updatePreparedItems sees one start and rebuilds the list.
        /// </summary>
        private List<ShopItemInfo> _preparedItems = new List<ShopItemInfo>();

        private Coroutine _updateTimeLimitedItemsCoroutine;

        private Coroutine _updatePreparedItemsCoroutine;

        /// <summary>
        /// When assigned, called first in gevClose, before _callback.
        /// </summary>
        public dRefreshTicketCount refreshTickCount;

        /// <summary>
        /// Matches an item code against the filter set by update. Example: with _targetType
        /// Boundary and _targetIndex 2, any type with index 2 passes; with a concrete type, both
        /// type and index must match.
        /// </summary>
        private bool isSameConsumableItemType(DataCode.Value targetItemCode)
        {
            ConsumableItemType.Value type = ConsumableItemCode.getType(targetItemCode);
            if (_targetType != ConsumableItemType.Value.Boundary && _targetType != type)
            {
                return false;
            }

            if (_targetIndex != ConsumableItemCode.getIndex(targetItemCode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds from scratch each time: all icons and all three tracking lists are cleared
        /// before refilling them from the account's Item category.
        /// </summary>
        private void updateItems()
        {
            gridController.removeAllItem();
            _freeItems.Clear();
            _timelimitedItems.Clear();
            _preparedItems.Clear();
            MultiSortedDictionary<ShopCategory, ShopItemInfo> shopItemList = Singleton<Account>.instance.shopItemList;
            List<ShopItemInfo> list = shopItemList[ShopCategory.Item];
            DateTime serverTimeUTC = TimeManager.serverTimeUTC;
            // num counts only the icons actually added, so each icon's index is its position in
            // the grid rather than in the source list.
            int num = 0;
            int i = 0;
            for (int count = list.Count; i < count; i++)
            {
                DataCode.Value shopItemDataCode = list[i].shopItemDataCode;
                ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance
                    .getTemplate(shopItemDataCode);
                DataCode.Value targetItemCode = template.targetItemCode;
                // Skips entries whose target code has a code type other than 9 or fails the
                // type/index filter.
                if ((sbyte)DataCode.getCodeType(targetItemCode) != 9 || !isSameConsumableItemType(targetItemCode))
                {
                    continue;
                }

                // A start time still ahead (positive ticks) sends the entry to _preparedItems
                // instead of the grid; an entry that has started but is not on sale by isOnShop is
                // dropped. Entries without a start time are always shown.
                if (list[i].hasStartTime)
                {
                    long ticks = list[i].startTimeUTC.Subtract(serverTimeUTC).Ticks;
                    if (ticks > 0)
                    {
                        _preparedItems.Add(list[i]);
                        continue;
                    }

                    if (!list[i].isOnShop(serverTimeUTC))
                    {
                        continue;
                    }
                }

                addShopItem(num, list[i], serverTimeUTC);
                num++;
            }

            gridController.reposition();
            scrollView.ResetPosition();
            // Running pollers are stopped before they may be restarted, so a rebuild never leaves
            // two coroutines working on the freshly cleared lists.
            if (null != _updateTimeLimitedItemsCoroutine)
            {
                StopCoroutine(_updateTimeLimitedItemsCoroutine);
                _updateTimeLimitedItemsCoroutine = null;
            }

            if (null != _updatePreparedItemsCoroutine)
            {
                StopCoroutine(_updatePreparedItemsCoroutine);
                _updatePreparedItemsCoroutine = null;
            }

            // Each coroutine starts only when its list has something to poll.
            if (_timelimitedItems.Count > 0)
            {
                _updateTimeLimitedItemsCoroutine = StartCoroutine(updateTimeLimitedItems());
            }

            if (_preparedItems.Count > 0)
            {
                _updatePreparedItemsCoroutine = StartCoroutine(updatePreparedItems());
            }
        }

        /// <summary>
        /// Creates one grid icon and wires its purchase and destroy events to this popup. It then
        /// registers the icon for time updates and free-item lookups as its template and shop data
        /// require.
        /// </summary>
        private void addShopItem(int index, ShopItemInfo shopItemInfo, DateTime utcNow)
        {
            GameObject gameObject = gridController.addItem();
            ShopItemIcon component = gameObject.GetComponent<ShopItemIcon>();
            component.setIndex(index);
            component.updateShopItem(shopItemInfo, utcNow);
            component.eventPurchasePopup += purchaseItemPopup;
            component.eventDestroyThis += removeItem;
            ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance
                .getTemplate(shopItemInfo.shopItemDataCode);
            if (template.hasCooltime || shopItemInfo.hasStartEndTime || shopItemInfo.hasDiscount)
            {
                // Brings the icon up to date with the current time now; the returned flag is
                // ignored here, and the coroutine decides on later ticks whether to keep the icon.
                component.needUpdateShopItemTime(utcNow);
                _timelimitedItems.Add(component);
            }

            // Cooltime items end up in both lists: they are time-limited and also candidates for a
            // free purchase.
            if (template.hasCooltime)
            {
                _freeItems.Add(component);
            }
        }


        /// <summary>
        /// Handles a tap on an icon's purchase button. Real-money items go straight to the in-app
        /// purchase manager. Other items open the pay box with one or two payment options, priced
        /// with the discount and set to zero when a free cooltime item is ready; choosing an option
        /// leads to purchaseItem.
        /// </summary>
        private void purchaseItemPopup(DataCode.Value shopItemCode, bool hasDiscount, int ratio)
        {
            ShopItemTemplate template = BaseDataTable<ShopItemTable, ShopItemTemplate, DataCode.Value>.instance
                .getTemplate(shopItemCode);
            if (template.isRealMoneyItem)
            {
                Singleton<InAppPurchaseManager>.instance.purchase(template);
                return;
            }

            CommonPayBox commonPayBox = MonoSingleton<CommonPayBox>.instance;
            string targetText = L10n.getDataCodeName(template.shopItemCode);
            string description = L10n.getDataCodeDesc(template.shopItemCode);

            if (!template.hasSubPaymentMethod)
            {
                uint num = template.itemCost;
                if (hasDiscount)
                {
                    // Applies the discount as a percentage and floors the result: cost * 100 *
                    // (100 - ratio) / 10000. Example: cost 200 and ratio 30 give 200*100*70/10000
                    // = 140.
                    num = (uint) Mathf.FloorToInt((long) (template.itemCost * 100u) * (100 - ratio) / 10000f);
                }

                // A ready free item overrides any discount and costs 0.
                if (checkItemisFree(shopItemCode))
                {
                    num = 0u;
                }

                // The lambda captures num, so the price charged is the one shown in the box. Only
                // the first payment button starts a purchase; any other action does nothing.
                commonPayBox.purchaseItem(template.targetItemCode, template.paymentMethod, num, targetText, description,
                    delegate(PaymentMessageBoxAction clickedType)
                    {
                        if (clickedType == PaymentMessageBoxAction.UsePaymentType1)
                        {
                            purchaseItem(shopItemCode, template.paymentMethod, num);
                        }
                    });
            }
            else
            {
                uint num2 = template.itemCost;
                uint num3 = template.itemCost2;
                if (hasDiscount)
                {
                    num2 = (uint)Mathf.FloorToInt((long)(template.itemCost * 100u) * (100 - ratio) / 10000f);
                    num3 = (uint)Mathf.FloorToInt((long)(template.itemCost2 * 100u) * (100 - ratio) / 10000f);
                }

                if (checkItemisFree(shopItemCode))
                {
                    num2 = 0u;
                    num3 = 0u;
                }

                // Each button charges its own payment method at its own discounted price.
                commonPayBox.multiplePurchaseItem(template.targetItemCode, template.paymentMethod, num2,
                    template.paymentMethod2, num3, targetText, description,
                    delegate(PaymentMessageBoxAction clickedType)
                    {
                        switch (clickedType)
                        {
                            case PaymentMessageBoxAction.UsePaymentType1:
                                purchaseItem(shopItemCode, template.paymentMethod, num2);
                                break;
                            case PaymentMessageBoxAction.UsePaymentType2:
                                purchaseItem(shopItemCode, template.paymentMethod2, num3);
                                break;
                        }
                    });
            }

            // These menus open right after the pay box is shown, whichever button the player later
            // picks. For ItemCoupon the premium reward is used unless the price is in Gold;
            // ItemCoupon10 always uses the premium reward.
            if (template.shopCategoty == ShopCategory.Supporter)
            {
                switch (ConsumableItemCode.getType(template.targetItemCode))
                {
                    case ConsumableItemType.Value.ItemCoupon:
                        bool flag = template.paymentMethod != PaymentMethod.Gold;
                        if (flag)
                        {
                            commonPayBox.showMileageMenu(PropertyTable.premiumMileageReward, true);
                        }
                        else
                        {
                            commonPayBox.showMileageMenu(PropertyTable.normalMileageReward);
                        }
                        break;
                    case ConsumableItemType.Value.ItemCoupon10:
                        commonPayBox.showMileageMenu(PropertyTable.premiumMileageReward, true);
                        break;

                }
            }
            else if (template.shopCategoty == ShopCategory.Equipment || template.shopCategoty == ShopCategory.ManaShard)
            {
                commonPayBox.showManashardMenu();
            }
        }

        /// <summary>
        /// Called by an icon's destroy event with its grid index. The remaining icons are then
        /// renumbered 0..n-1 so their stored indices match grid positions again. For example,
        /// removing index 1 of three makes the former index 2 report 1.
        /// </summary>
        private void removeItem(int index)
        {
            gridController.removeAt(index);
            int i = 0;
            for (int childCount = gridController.transform.childCount; i < childCount; i++)
            {
                GameObject itemObject = gridController.getItemObject(i);
                ShopItemIcon component = itemObject.GetComponent<ShopItemIcon>();
                component.setIndex(i);
            }

            gridController.reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Runs after a successful buy: if the bought item was a ready free item, the whole list is
        /// rebuilt from the account's shop data.
        /// </summary>
        private void checkItemisFreeAndRefreshShopMenu(DataCode.Value itemCode)
        {
            if (checkItemisFree(itemCode) == true)
            {
                refreshShopMenu();
            }
        }

        private void refreshShopMenu()
        {
            if(null != _updateTimeLimitedItemsCoroutine)
            {
                StopCoroutine(_updateTimeLimitedItemsCoroutine);
                _updateTimeLimitedItemsCoroutine = null;
            }
            updateItems();
        }

        /// <summary>
        /// Returns isFreeItemReady of the first cooltime icon with this code. It returns false when
        /// there is no such icon, which includes every item without a cooltime.
        /// </summary>
        private bool checkItemisFree(DataCode.Value itemCode)
        {
            int i = 0;
            for (int freeItemCount = _freeItems.Count; i < freeItemCount; i++)
            {
                if (_freeItems[i].thisItemCode == itemCode)
                {
                    return _freeItems[i].isFreeItemReady;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the account's balance for the method. When it is short, the not-enough message is
        /// shown and false is returned, so no request is sent.
        /// </summary>
        private bool checkPrice(PaymentMethod paymentMethod, uint itemCost)
        {
            Account instance = Singleton<Account>.instance;
            bool flag = instance.hasEnoughPayment(paymentMethod, itemCost);
            if (!flag)
            {
                instance.notEnoughPaymentMessage(paymentMethod);
            }
            return flag;
        }

        private void purchaseItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost)
        {
            if (!checkPrice(paymentMethod, itemCost))
            {
                return;
            }
            reqBuyItem(shopItemCode, paymentMethod, itemCost);
        }

        private void pushGameConfigToGain(ConsumableItemType.Value type, uint amount)
        {
            MonoSingleton<ContentManager>.instance.pushGameConfig(type, amount);
        }

        private void pushGameConfigToUse(ConsumableItemType.Value type, uint amount)
        {
            MonoSingleton<ContentManager>.instance.pushGameConfigToUse(type, amount);
        }

        /// <summary>
        /// Mirrors a successful purchase in local state. Shards are reduced on the account, while
        /// Gold, Cash and SubCash go through the content manager's use call; any other payment
        /// method changes nothing here.
        /// </summary>
        private void usePaymentMethod(PaymentMethod paymentMethod, uint amount)
        {
            switch (paymentMethod)
            {
                case PaymentMethod.WeaponShard:
                    Singleton<Account>.instance.decreaseWeaponShard(amount);
                    return;
                case PaymentMethod.ArmorShard:
                    Singleton<Account>.instance.decreaseArmorShard(amount);
                    return;
                case PaymentMethod.AccessoryShard:
                    Singleton<Account>.instance.decreaseAccessoryShard(amount);
                    return;
                case PaymentMethod.Gold:
                    pushGameConfigToUse(ConsumableItemType.Value.Gold, amount);
                    return;
                case PaymentMethod.Cash:
                    pushGameConfigToUse(ConsumableItemType.Value.Cash, amount);
                    return;
                case PaymentMethod.SubCash:
                    pushGameConfigToUse(ConsumableItemType.Value.SubCash, amount);
                    return;

            }
        }

        /// <summary>
        /// Sends the buy request with the account and active avatar ids. On success the price is
        /// deducted locally, the item goes into the inventory, and the free-item check may rebuild
        /// the list. On failure the session manager's error handling receives the retry callback.
        /// </summary>
        private void reqBuyItem(DataCode.Value shopItemCode, PaymentMethod paymentMethod, uint itemCost)
        {
            MonoSingleton<SessionManager>.instance.buyItem(
                Singleton<Account>.instance.id, 
                Singleton<Account>.instance.activeAvatar.id, 
                shopItemCode, 
                paymentMethod, 
                itemCost, 
                delegate(RequestResultCode requestResultCode, ShopItemResult value, Action retryCallback)
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        usePaymentMethod(paymentMethod, itemCost);
                        Singleton<Account>.instance.addPurchasedItemToInventory(value.item);
                        checkItemisFreeAndRefreshShopMenu(shopItemCode);
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                });
        }

        /// <summary>
        /// The filter must be set before the fetch, because updateItems reads it when the account
        /// calls back. Passing Boundary as targetType accepts any type.
        /// </summary>
        public void update(ConsumableItemType.Value targetType, int targetIndex, Action callback = null)
        {
            _targetType = targetType;
            _targetIndex = targetIndex;
            _callback = callback;
            Singleton<Account>.instance.reqGetShopItemsEnterShopMenu(updateItems);
        }

        /// <summary>
        /// Polls every 0.5 seconds. An icon whose time update returns true is dropped, and indices
        /// are removed from the highest down so the lower ones stay valid. When every icon in a
        /// pass returns true, the handle is cleared and the coroutine ends.
        /// </summary>
        private IEnumerator updateTimeLimitedItems()
        {
            while (true)
            {
                DateTime utcNow = TimeManager.serverTimeUTC;
                bool allItemsDoNotNeedUpdate = true;
                _timeLimitedItemIndicesToRemove.Clear();
                int i = 0;
                int count = _timelimitedItems.Count;
                while (i < count)
                {
                    bool thisItemDoNotNeedUpdate = _timelimitedItems[i].needUpdateShopItemTime(utcNow);
                    if (thisItemDoNotNeedUpdate == true)
                    {
                        _timeLimitedItemIndicesToRemove.Add(i);
                    }
                    allItemsDoNotNeedUpdate &= thisItemDoNotNeedUpdate;
                    i++;
                }
                for (int i2 = _timeLimitedItemIndicesToRemove.Count - 1; i2 >= 0; i2--)
                {
                    _timelimitedItems.RemoveAt(_timeLimitedItemIndicesToRemove[i2]);
                }
                if (allItemsDoNotNeedUpdate)
                {
                    if (null != _updateTimeLimitedItemsCoroutine)
                    {
                        StopCoroutine(_updateTimeLimitedItemsCoroutine);
                        _updateTimeLimitedItemsCoroutine = null;
                    }
                    break;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Polls every 0.5 seconds until some prepared entry's start time has arrived (ticks &lt;=
        /// 0). It then rebuilds the whole list through updateItems, which sorts all prepared
        /// entries again and may start a new poller.
        /// </summary>
        private IEnumerator updatePreparedItems()
        {
            while (true)
            {
                DateTime utcNow = TimeManager.serverTimeUTC;
                bool preparedItemIsReady = false;
                int i = 0;
                int count = _preparedItems.Count;
                while (i < count)
                {
                    long ticks = _preparedItems[i].startTimeUTC.Subtract(utcNow).Ticks;
                    if (ticks <= 0)
                    {
                        preparedItemIsReady = true;
                        break;
                    }
                    i++;
                }
                if (preparedItemIsReady)
                {
                    // The handle is cleared first, so updateItems finds no running poller to stop
                    // and can start a fresh one.
                    if (null != _updatePreparedItemsCoroutine)
                    {
                        StopCoroutine(_updatePreparedItemsCoroutine);
                        _updatePreparedItemsCoroutine = null;
                    }
                    updateItems();
                    break;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }


        /// <summary>
        /// The ticket-count refresh runs first, then the callback passed to update, and only then
        /// is the object deactivated.
        /// </summary>
        public void gevClose()
        {
            if (refreshTickCount != null)
            {
                refreshTickCount();
            }

            if (_callback != null)
            {
                _callback();
            }

            gameObject.SetActive(false);
        }
    }
}
