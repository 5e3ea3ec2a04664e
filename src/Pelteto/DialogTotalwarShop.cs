/*
 * Runs a Unity shop dialog where items are bought with adventure coin and the item list can be
 * refreshed for sub-cash or cash a limited number of times. openTotalwarPopup runs initialization
 * and then shopItemUpdate, which rebuilds the grid rows from slot-sorted templates and the
 * account's per-code buy records, and starts a one-second countdown to the next server midnight.
 * When that countdown passes, or after a successful purchase, reqShopBuyInfos reloads buy records
 * and reopens the popup, which restarts the whole cycle. Purchases and refreshes first go through
 * a CommonPayBox confirmation, then a SessionManager request whose callback updates account state
 * and labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pelteto.Protocol;

namespace Pelteto
{
    public class DialogTotalwarShop : MonoBehaviour
    {
        [SerializeField]
        private GridController gridCtrlr;
        [SerializeField]
        private UIScrollView scrollView;
        [SerializeField]
        private TotalwarGUI guiLinker;
        public GUIHelpPage guiHelpPage;

        /// <summary>
        /// Filled once from TotalwarShopTable and kept across openings; updateContents sorts it in
        /// place on every rebuild.
        /// </summary>
        private List<TotalwarShopTemplate> _totalwarTemplate;
        /// <summary>
        /// Rows currently in the grid, cleared and refilled by updateContents; getShopItem searches
        /// it to find the row a purchase result belongs to.
        /// </summary>
        private List<TotalwarShopItem> _totalwarShopItem;
        /// <summary>
        /// Countdown target for updateRefreshTimer, set by initialization to midnight after the
        /// current server date.
        /// </summary>
        private DateTime _shopRefreshTime;
        /// <summary>
        /// Refreshes already used, compared against the configured maximum to gate gevRefresh and
        /// label the refresh button.
        /// </summary>
        private int _refreshcount;
        /// <summary>
        /// Kept so shopItemUpdate and gevClose can stop the running timer; shopItemUpdate stops the
        /// old one first so only one countdown runs.
        /// </summary>
        private Coroutine _updateCorutine = null;
        /// <summary>
        /// Created on the first gevHelpPage call and reused afterwards.
        /// </summary>
        private HelpPage helpPage = null;

        /// <summary>
        /// Called by gevClose so the caller can show the coin total after purchases.
        /// </summary>
        private Action _updateLobbyAdventureCoin;

        /// <summary>
        /// Order matters: initialization creates the lists that updateContents reads.
        /// </summary>
        public void openTotalwarPopup() {
            initialization();
            shopItemUpdate();
        }

        /// <summary>
        /// Subscribed to each row's purchase event. Returns without action for a null template or
        /// when count has reached the sell limit: sell count 3 with count 3 gives 0 and returns;
        /// the subtraction is done in long so a count above the limit yields a negative number
        /// instead of wrapping.
        /// </summary>
        public void selectedItem(TotalwarShopTemplate shopItemTemp, int count) {
            if (null == shopItemTemp) {
                return;
            }

            if( (long)shopItemTemp.shopItemSellCount - count <= 0 ){
                return;
            }
            
            uint currCost = shopItemTemp.shopItemPrice;
            DataCode.Value itemCode = shopItemTemp.targetItemCode;

            // Only the UsePaymentType1 choice sends the purchase request; any other choice closes
            // the box with no request.
            MonoSingleton<CommonPayBox>.instance.purchaseItem(shopItemTemp.targetItemCode,
                                                              PaymentMethod.AdventureCoin,
                                                              currCost,
                                                              L10n.getDataCodeName(itemCode),
                                                              L10n.getDataCodeDesc(itemCode),
                                                              clickedType => {
                    if (PaymentMessageBoxAction.UsePaymentType1 == clickedType) {
                        reqBuyShopItem(shopItemTemp);
                    }
                },
                null,
                true, 
                (int)shopItemTemp.shopItemAmount,
                L10n.getText("txt_ui_totalwar_shop_info"));
        }

        void initialization() {
            Account account = Singleton<Account>.instance;
            DateTime curDate = TimeManager.serverTime;
            // Drops the time of day, so a server time of 14:30 gives a refresh target of 00:00 on
            // the following date.
            DateTime newDate = new DateTime(curDate.Year, curDate.Month, curDate.Day);
            
            _shopRefreshTime = newDate.AddDays(1); //다음날 오전 0시 갱신
            _refreshcount = account.totalwarShopRefreshCount;


            guiLinker.coin.text = L10n.toIntString(account.adventureCoin);
            // When the stored refresh time is on a different date than server time, the local
            // count is treated as zero; the account field itself is left unchanged.
            if( TimeManager.dateDiffWithServerTime(account.totalwarShopRefreshTime) != 0 ) {
                _refreshcount = 0;
            }
            int maxRefreshCount = (int) PropertyTable.getUint32("count.max.totalwar.store.refresh");
            // Shows refreshes remaining, for example a maximum of 3 with 1 used shows 2.
            guiLinker.refreshButton.text = string.Format(L10n.getText("txt_ui_totalwar_shop_refresh"), maxRefreshCount - _refreshcount );
            
            // Templates are copied from the table only on the first opening.
            if (null == this._totalwarTemplate) {
                _totalwarTemplate = new List<TotalwarShopTemplate>();

                IEnumerator<TotalwarShopTemplate> e = TotalwarShopTable.instance.templates.GetEnumerator();
                while(e.MoveNext()) {
                    _totalwarTemplate.Add(e.Current);
                }
            }

            if (null == _totalwarShopItem) {
                _totalwarShopItem = new List<TotalwarShopItem>();
            }            
        }

        /// <summary>
        /// Removes every row and creates new ones, so each row's purchase event gets exactly one
        /// selectedItem subscription.
        /// </summary>
        void updateContents() {
            gridCtrlr.removeAllItem();
            _totalwarShopItem.Clear();

            _totalwarTemplate.Sort(sortByOrderNum);

            Dictionary<DataCode.Value, ShopBuyItemInfo> shopbuyItemList = Singleton<Account>.instance.shopbuyItemList;
            for (int i = 0; i < _totalwarTemplate.Count; i++) {
                GameObject adv = gridCtrlr.addItem(false);
                TotalwarShopItem totalwarShopItem = adv.GetComponent<TotalwarShopItem>();
                int buyCount = 0;
                // A buy record counts only when it exists and dateDiffWithServerTime of its
                // endTime is 0; older records leave the row at 0 bought.
                if( shopbuyItemList.ContainsKey(_totalwarTemplate[i].totalwarShopCode) && 
                    TimeManager.dateDiffWithServerTime(shopbuyItemList[_totalwarTemplate[i].totalwarShopCode].endTime) == 0  ){
                    buyCount = shopbuyItemList[_totalwarTemplate[i].totalwarShopCode].buycount;
                }

                totalwarShopItem.setItem(_totalwarTemplate[i], buyCount);
                totalwarShopItem.eventpurchaseItem += selectedItem;
                _totalwarShopItem.Add(totalwarShopItem);
            }

            gridCtrlr.reposition();
        }

        /// <summary>
        /// Orders ascending by shopItemSlot and returns 0 for equal slots, whose relative order
        /// List.Sort does not preserve.
        /// </summary>
        int sortByOrderNum(TotalwarShopTemplate lhv, TotalwarShopTemplate rhv)
        {
			if (lhv.shopItemSlot < rhv.shopItemSlot)
				return -1;
			else if (lhv.shopItemSlot > rhv.shopItemSlot)
				return 1;

			return 0;
        }

        /// <summary>
        /// Updates the label once per second, the first time one second after start. When server
        /// time passes the target it requests buy info and ends; that path reopens the popup, which
        /// starts a new timer.
        /// </summary>
        IEnumerator updateRefreshTimer() {
            WaitForSeconds waiting = new WaitForSeconds(1);

            while( true ) {
                yield return waiting;

                DateTime servertime = TimeManager.serverTime;
                TimeSpan remaintime = _shopRefreshTime - servertime;
                if( servertime > _shopRefreshTime ) {
                    reqShopBuyInfos();
                    break;
                }

                // A remaining time of 5 h 3 min 9 s shows as 05:03:09.
                guiLinker.timer.text = string.Format("{0:00}:{1:00}:{2:00}", remaintime.Hours, remaintime.Minutes, remaintime.Seconds );        
            }
        }

        /// <summary>
        /// Returns the first row whose shopCode matches, or null when none does.
        /// </summary>
        TotalwarShopItem getShopItem(DataCode.Value code) {
            for( int i = 0; i < _totalwarShopItem.Count; i++ ) {
                if( _totalwarShopItem[i].shopCode == code ) {
                    return _totalwarShopItem[i];
                }
            }

            return null;
        }

        TotalwarShopItem getShopItemByTarget(DataCode.Value code) {
            for( int i = 0; i < _totalwarShopItem.Count; i++ ) {
                if( _totalwarShopItem[i].targetCode == code ) {
                    return _totalwarShopItem[i];
                }
            }

            return null;
        }        

        /// <summary>
        /// Stopping before starting keeps a reopen from leaving two timers running.
        /// </summary>
        void shopItemUpdate() {
            if( null != _updateCorutine ) {
                StopCoroutine(_updateCorutine);
            }

            updateContents();
            _updateCorutine = StartCoroutine(updateRefreshTimer());
        }

        /// <summary>
        /// Returns false as soon as any template has a buy record with a positive count in the
        /// current period, true when none does; gevRefresh treats true as not refreshable.
        /// </summary>
        bool isRefreshshop() {
            Dictionary<DataCode.Value, ShopBuyItemInfo> shopbuyItemList = Singleton<Account>.instance.shopbuyItemList;
            for (int i = 0; i < _totalwarTemplate.Count; i++) {
                if( shopbuyItemList.ContainsKey(_totalwarTemplate[i].totalwarShopCode) ) {
                    ShopBuyItemInfo buyShopInfo = shopbuyItemList[_totalwarTemplate[i].totalwarShopCode];
                    int buyCount = buyShopInfo.buycount;
                    if( 0 < buyCount && TimeManager.dateDiffWithServerTime(buyShopInfo.endTime) == 0 ) {
                        return false;                        
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// On success, the matching row gets the server's new buy count, buy records are reloaded
        /// (which reopens the popup), and the spent coin is taken from the account and shown. If no
        /// row matches, none of this happens. Failures go to the shared error handler with the
        /// retry callback.
        /// </summary>
        void reqBuyShopItem(TotalwarShopTemplate shopItemTemp) {
            MonoSingleton<SessionManager>.instance.buyTotalwarShopItem(Singleton<Account>.instance.id, shopItemTemp.totalwarShopCode,
            ( RequestResultCode requestResultCode, TotalwarShopBuyResult value, System.Action retryCallback ) => {            
                if ( SessionManager.isOK(requestResultCode) ) {
                    TotalwarShopItem item = getShopItem(shopItemTemp.totalwarShopCode);
                    if(item != null) {
                        item.setItem(shopItemTemp, (int)value.buycount);
                        reqShopBuyInfos();

                        var nowValue = Singleton<Account>.instance.decreaseAdventurCoin((uint)value.adventureCoin);
                        guiLinker.coin.text = nowValue.ToString();
                    }
                } else {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            } );
        }

        /// <summary>
        /// Both branches are the same apart from the payment method sent; subcash selects SubCash
        /// and also picks which sum is reported to pushGameConfigToUse.
        /// </summary>
        void reqRefreshShopItem(bool subcash, uint sumcost, uint sumsubcost) {
            if( subcash ) { 
                MonoSingleton<SessionManager>.instance.refreshTotalwarShop(Singleton<Account>.instance.id, PaymentMethod.SubCash,
                ( RequestResultCode requestResultCode, PublicResult value, System.Action retryCallback ) => {
                    if ( SessionManager.isOK(requestResultCode) ) {
                        Account account = Singleton<Account>.instance;
                        // The server's result becomes the new used-refresh count, both on the
                        // account and locally.
                        _refreshcount = account.totalwarShopRefreshCount = (short) value.result;
                        account.totalwarShopRefreshTime = TimeManager.serverTimeUTC.ToLocalTime();

                        // Rebuilds rows from fresh buy records without restarting the countdown.
                        account.reqGetShopBuyInfos(updateContents);

                        int maxRefreshCount = (int) PropertyTable.getUint32("count.max.totalwar.store.refresh");
                        guiLinker.refreshButton.text = string.Format(L10n.getText("txt_ui_totalwar_shop_refresh"), maxRefreshCount - _refreshcount );

                        ConsumableItemType.Value item = subcash?ConsumableItemType.Value.SubCash:ConsumableItemType.Value.Cash;
                        uint use = subcash?sumsubcost:sumcost;
                        MonoSingleton<ContentManager>.instance.pushGameConfigToUse(item, use);
                    } else {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                } );
            } else {
                MonoSingleton<SessionManager>.instance.refreshTotalwarShop(Singleton<Account>.instance.id, PaymentMethod.Cash,
                ( RequestResultCode requestResultCode, PublicResult value, System.Action retryCallback ) => {
                    if ( SessionManager.isOK(requestResultCode) ) {
                        Account account = Singleton<Account>.instance;
                        _refreshcount = account.totalwarShopRefreshCount = (short) value.result;
                        account.totalwarShopRefreshTime = TimeManager.serverTimeUTC.ToLocalTime();

                        account.reqGetShopBuyInfos(updateContents);
                        
                        int maxRefreshCount = (int) PropertyTable.getUint32("count.max.totalwar.store.refresh");
                        guiLinker.refreshButton.text = string.Format(L10n.getText("txt_ui_totalwar_shop_refresh"), maxRefreshCount - _refreshcount );

                        ConsumableItemType.Value item = subcash?ConsumableItemType.Value.SubCash:ConsumableItemType.Value.Cash;
                        uint use = subcash?sumsubcost:sumcost;
                        MonoSingleton<ContentManager>.instance.pushGameConfigToUse(item, use);
                    } else {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                } );
            }            
        }

        /// <summary>
        /// Reopening reruns initialization, so the midnight target and refresh count are recomputed
        /// and the timer restarts.
        /// </summary>
        void reqShopBuyInfos() {
            Singleton<Account>.instance.reqGetShopBuyInfos(openTotalwarPopup);
        }

        public void setUpdateLobby(Action updateLobby) {
            _updateLobbyAdventureCoin = updateLobby;
        }
        
        //View About
        public void gevRefresh() {
            // Checks run in order: silently stop when all refreshes are used, then show a message
            // when isRefreshshop reports true, and only then price the refresh.
            int maxRefreshCount = (int) PropertyTable.getUint32("count.max.totalwar.store.refresh");            
            if (_refreshcount >= maxRefreshCount) {
                return;
            }

            if( isRefreshshop() ) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_totalwar_shop_cant_refesh"), null);
                return;
            }            

            int Magnification = 2;
            int subCashCost = (int) PropertyTable.getUint32("cost.totalwar.shop.refresh.subcash");
            int cashCost = (int) PropertyTable.getUint32("cost.totalwar.shop.refresh.cash");
            int remainRefreshCount = maxRefreshCount - _refreshcount;

            // Cost doubles per refresh already used: a base of 100 with 2 used gives 100 × 2² =
            // 400. Mathf.Pow works in float before the cast.
            uint sumsubcost = (uint)(subCashCost * Mathf.Pow(Magnification, _refreshcount));
            uint sumcost = (uint) (cashCost * Mathf.Pow(Magnification, _refreshcount));

            // When the cash sum comes out as 0, both prices fall back to their base costs.
            if( sumcost == 0 ) {
                sumsubcost = (uint)subCashCost;
                sumcost = (uint)cashCost;
            }
            
            MonoSingleton<CommonPayBox>.instance.multiplePurchaseTextOnly(PaymentMethod.SubCash, sumsubcost, PaymentMethod.Cash, sumcost,
                                        L10n.getText("txt_ui_refresh"),
                                        string.Format(L10n.getText("txt_msg_totalwar_shop_refreshitem"), remainRefreshCount, maxRefreshCount),
                                        clickedType => {
                            // Type1 means sub-cash; any other non-exit choice pays with cash.
                            if( clickedType != PaymentMessageBoxAction.Exit ) {
                                reqRefreshShopItem(clickedType == PaymentMessageBoxAction.UsePaymentType1, sumcost, sumsubcost);
                            }
                        },
                        null,
                        L10n.getText("txt_msg_totalwar_shop_refreshtime") );            
        }

        /// <summary>
        /// Stops the timer, notifies the lobby and hides the object; lists stay, so the next
        /// openTotalwarPopup reuses the templates.
        /// </summary>
        public void gevClose() {            
            if (null != _updateCorutine) {
                StopCoroutine(_updateCorutine);
            }

            if( null != _updateLobbyAdventureCoin ) {
                _updateLobbyAdventureCoin();
            }

            gameObject.SetActive(false);
        }

        public void gevHelpPage()
        {
            // The first call loads the prefab and adds it under the root; if AddChild returns
            // null, helpPage stays null and the next call tries again.
            if (null == helpPage)
            {
                GameObject resource = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPage.prefabName);
                GameObject go = NGUITools.AddChild(guiHelpPage.addRoot, resource);
                if (null != go)
                {
                    helpPage = go.GetComponent<HelpPage>();
                    helpPage.initialize(TutorialCategory.totalWarShop, (int)HelpPage.PageNumber_Index.first);
                }
            }
            else
            {
                // Later calls reset to the first page and show the existing instance.
                helpPage.setStartPage((int)HelpPage.PageNumber_Index.first);
                helpPage.gameObject.SetActive(true);
            }
        }
    }
}
