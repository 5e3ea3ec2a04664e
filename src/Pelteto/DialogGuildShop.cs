/*
 * Runs the guild shop popup. It lists the guild shop table's items sorted by slot, with each
 * item's buy count for the current server day. Items are bought with guild coin, and the shop can
 * be rerolled with cash or sub-cash a limited number of times per day, while a timer counts down
 * to the next server midnight. openGuildShopPopup is the entry point: initialization reads account
 * state and fills the template list, then shopItemUpdate rebuilds the grid and restarts the timer
 * coroutine. Passing midnight, or a purchase with no cached buy record, re-fetches buy infos with
 * openGuildShopPopup as the callback, so the popup reinitializes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Pelteto
{
    public class DialogGuildShop : MonoBehaviour
    { 
        [SerializeField]
        GridController gridCtrlr;

        [SerializeField]
        UIScrollView scrollView;

        [SerializeField]
        GuildShopGUI guiLinker;

        public GUIHelpPage guiHelpPage;

        /// <summary>
        /// Filled once from the guild shop table on the first initialization and reused afterwards;
        /// sorted in place by slot on every rebuild.
        /// </summary>
        List<GuildShopTemplate> _guildShopTemplate;
        /// <summary>
        /// Grid rows in the same order as the sorted templates; cleared and refilled by
        /// updateContents and searched linearly by the lookup helpers.
        /// </summary>
        List<GuildShopItem> _guildShopItem;
        /// <summary>
        /// Midnight after the server date seen during initialization; the timer coroutine counts
        /// down to it.
        /// </summary>
        DateTime _shopRefreshTime;
        /// <summary>
        /// Rerolls used on the current server day; the button shows the configured maximum minus
        /// this value.
        /// </summary>
        int _refreshcount;

        /// <summary>
        /// Handle of the running timer coroutine so a rebuild or close can stop it before another
        /// one starts.
        /// </summary>
        Coroutine _updateCorutine;

        private HelpPage helpPage;

        /// <summary>
        /// Initialization must run before shopItemUpdate, because updateContents relies on both
        /// lists it creates.
        /// </summary>
        public void openGuildShopPopup()
        {
            initialization();
            
            shopItemUpdate();
        }

        /// <summary>
        /// Handler attached to every grid row's purchase event; count is the row's current buy
        /// count for the day.
        /// </summary>
        public void selectedItem(GuildShopTemplate shopItemTemp, int count)
        {
            if(shopItemTemp == null)
            {
                return;
            }

            // The cast keeps the subtraction in signed 64-bit arithmetic. For example, sell count
            // 3 and count 3 gives 0, so an item already bought up to its limit opens no pay box.
            if((long)shopItemTemp.shopItemSellCount - count <= 0)
            {
                return;
            }

            uint price = shopItemTemp.shopItemPrice;

            DataCode.Value targetDataCode = shopItemTemp.targetItemCode;

            MonoSingleton<CommonPayBox>.instance.purchaseItem(shopItemTemp.targetItemCode, PaymentMethod.GuildCoin, price, 
                L10n.getDataCodeName(targetDataCode), L10n.getDataCodeDesc(targetDataCode), 
                (clickedType) => 
                {
                    // Only the first payment choice sends the buy request; any other button result
                    // does nothing.
                    if(clickedType == PaymentMessageBoxAction.UsePaymentType1)
                    {
                        reqBuyShopItem(shopItemTemp);
                    }
                }, (action) => { }, amount: (int)shopItemTemp.shopItemAmount, countCaption: L10n.getText("txt_ui_totalwar_shop_info"));
        }

        /// <summary>
        /// Sets the title, coin label and reroll button from account data and computes the next
        /// refresh moment. For example, server time 14:30 on some day gives midnight at the start
        /// of the following day.
        /// </summary>
        void initialization()
        {
            Account account = Singleton<Account>.instance;

            guiLinker.titlebar.text = string.Format("Lv{0} {1}"
				, Singleton<Account>.instance.guild.guildInfo.getGuildObjectLevel(GuildHallItemType.GuildShop)
				, L10n.getText("txt_ui_guild_shop"));

            DateTime servertime = TimeManager.serverTime;

            // Date components only, so this is midnight at the start of the current server day.
            DateTime diff = new DateTime(servertime.Year, servertime.Month, servertime.Day);
           
            _shopRefreshTime = diff.AddDays(1);
            _refreshcount = account.guildShopRefreshCount;
            guiLinker.coin.text = L10n.toIntString(account.guildCoin);

			// A stored refresh count from a previous server day no longer applies.
			if(account.guildShopRefreshTime.Date != TimeManager.serverTime.Date)
            {
                // Example: a stored count of 2 from yesterday becomes 0, so the button shows the
                // full configured maximum again.
                _refreshcount = 0;
            }

            int buyCount = (int)PropertyTable.getUint32("count.max.guild.store.refresh");

            // Example: a maximum of 5 with 2 rerolls used shows 3 remaining.
            guiLinker.refreshButton.text = string.Format(L10n.getText("txt_ui_totalwar_shop_refresh"), buyCount - _refreshcount);

            if (_guildShopTemplate == null)
            {
                _guildShopTemplate = new List<GuildShopTemplate>();

                foreach (GuildShopTemplate tmp in BaseDataTable<GuildShopTable, GuildShopTemplate, DataCode.Value>.instance.templates)
                {
                    _guildShopTemplate.Add(tmp);
                }
            }
            
            if (_guildShopItem == null)
            {
                _guildShopItem = new List<GuildShopItem>();
            }
        }

        /// <summary>
        /// Destroys and rebuilds every grid row from the sorted templates. A buy count is taken
        /// from the account's buy list only when that record's end date is today's server date;
        /// otherwise the row shows 0.
        /// </summary>
        void updateContents()
        {
            gridCtrlr.removeAllItem();
            _guildShopItem.Clear();
           
            _guildShopTemplate.Sort(sortByOrderNum);

            Dictionary<DataCode.Value, Protocol.ShopBuyItemInfo> buyitemlist = Singleton<Account>.instance.shopbuyItemList;
            for (int i = 0; i < _guildShopTemplate.Count; ++i)
            {
                GameObject obj = gridCtrlr.addItem();
                GuildShopItem item = obj.GetComponent<GuildShopItem>();

                int buyCount = 0;
				if (buyitemlist.ContainsKey(_guildShopTemplate[i].guildShopCode))
				{
					if(buyitemlist[_guildShopTemplate[i].guildShopCode].endTime.Date == TimeManager.serverTime.Date)
					{
						buyCount = buyitemlist[_guildShopTemplate[i].guildShopCode].buycount;
					}
                }

                item.setItem(_guildShopTemplate[i], buyCount);
                // Each row is newly created here, so the handler is attached once per row per
                // rebuild.
                item.eventpurchaseItem += selectedItem;
                _guildShopItem.Add(item);
            }

            gridCtrlr.reposition();
        }

        /// <summary>
        /// Orders templates by ascending shopItemSlot; equal slots compare as 0, so their relative
        /// order is not fixed by this comparer.
        /// </summary>
        int sortByOrderNum(GuildShopTemplate lhv, GuildShopTemplate rhv)
        {
            if (lhv.shopItemSlot < rhv.shopItemSlot) { return -1; }
            else if (lhv.shopItemSlot > rhv.shopItemSlot) { return 1; }
            return 0;
        }

        /// <summary>
        /// Ticks once a second and shows the remaining hours, minutes and seconds until
        /// _shopRefreshTime. Once server time passes it, the coroutine requests fresh buy infos and
        /// ends, and the reopened popup starts a new timer.
        /// </summary>
        IEnumerator updateRefreshTimer()
        {
            WaitForSeconds waiting = new WaitForSeconds(1f);

            while (true)
            {
                yield return waiting;
                
                DateTime servertime = TimeManager.serverTime;
                TimeSpan remaintime = _shopRefreshTime - servertime;
                
                if(servertime > _shopRefreshTime)
                {
                    reqShopBuyInfos();
                    yield break;
                }
                
                // Only the Hours component is shown, so the display stays within a single day's
                // range, matching a target of at most one midnight ahead.
                guiLinker.timer.text = string.Format("{0:00}:{1:00}:{2:00}", remaintime.Hours, remaintime.Minutes, remaintime.Seconds);
            }  
        }

        /// <summary>
        /// Linear scan for the row with the given shop code; returns the first match or null.
        /// </summary>
        GuildShopItem getShopItem(DataCode.Value code)
        {
            for(int i = 0; i < _guildShopItem.Count; ++i)
            {
                if (_guildShopItem[i].shopCode == code)
                {
                    return _guildShopItem[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same scan keyed by the row's target item code instead of the shop code.
        /// </summary>
        GuildShopItem getShopItemByTarget(DataCode.Value code)
        {
            for (int i = 0; i < _guildShopItem.Count; ++i)
            {
                if (_guildShopItem[i].targetCode == code)
                {
                    return _guildShopItem[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Stops any previous timer first, so rebuilding never leaves two countdowns writing the
        /// label.
        /// </summary>
        void shopItemUpdate()
        {
            if (_updateCorutine != null)
            {
                StopCoroutine(_updateCorutine);
            }

            updateContents();
            _updateCorutine = StartCoroutine(updateRefreshTimer());
        }

        /// <summary>
        /// Returns false as soon as any template has a buy record with a positive count whose end
        /// time has a zero date difference from server time. It returns true when no item has such
        /// a record, and gevRefresh then shows the cannot-refresh message.
        /// </summary>
        bool isRefreshshop()
        {   
            Dictionary<DataCode.Value, Protocol.ShopBuyItemInfo> buyitemlist = Singleton<Account>.instance.shopbuyItemList;
            for (int i = 0; i < _guildShopTemplate.Count; ++i)
            {
                if (buyitemlist.ContainsKey(_guildShopTemplate[i].guildShopCode))
                {
                    Protocol.ShopBuyItemInfo shopinfo = buyitemlist[_guildShopTemplate[i].guildShopCode];
                    int buyCount = shopinfo.buycount;
                    if (buyCount > 0)
					{
						if(TimeManager.dateDiffWithServerTime(shopinfo.endTime) == 0)
						{
							return false;
						}
					}
                }
            }

            return true;
        }


        /// <summary>
        /// Sends the purchase to the server. On success it updates the row from the returned buy
        /// count, mirrors the count and the current UTC time into the account's cached buy list,
        /// and applies the returned guild coin balance. On failure it hands the result and retry
        /// action to the session manager.
        /// </summary>
        void reqBuyShopItem(GuildShopTemplate shopItemTemp)
        {
            MonoSingleton<SessionManager>.instance.buyGuildShopItem(Singleton<Account>.instance.id, Singleton<Account>.instance.guild.guildId, shopItemTemp.guildShopCode,
                (requestResultCode, value, reqRetryAction) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        GuildShopItem item = getShopItem(shopItemTemp.guildShopCode);
                        if (item != null)
                        {
                            item.setItem(shopItemTemp, (int)value.buycount);
                            
                            if (Singleton<Account>.instance.shopbuyItemList.ContainsKey(item.shopCode))
                            {
                                Singleton<Account>.instance.shopbuyItemList[item.shopCode].buycount = (short)value.buycount;
                                Singleton<Account>.instance.shopbuyItemList[item.shopCode].endTimeUTC = TimeManager.serverTimeUTC;
                            }
                            else
                            {
                                // Without a cached record the local list cannot be patched, so buy
                                // infos are re-fetched; this reopens the popup and rebuilds all
                                // rows.
                                reqShopBuyInfos();
                            }
                                
                            Singleton<Account>.instance.setGuildCoin((uint)value.guildCoin);
                            guiLinker.coin.text = L10n.toIntString(value.guildCoin);
                        }
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, reqRetryAction);
                    }
                });
        }

        /// <summary>
        /// subcash selects the payment method, and the matching total is reported to ContentManager
        /// after a successful reroll. The new used count from the server is stored in both the
        /// field and the account. The grid rebuilds only after fresh buy infos arrive.
        /// </summary>
        void reqRefreshShopItem(bool subcash, uint sumcost, uint sumsubcost)
        {
            PaymentMethod paymenttype = subcash ? PaymentMethod.SubCash : PaymentMethod.Cash;

            MonoSingleton<SessionManager>.instance.refreshGuildShop(Singleton<Account>.instance.id, paymenttype,
                (requestResultCode, value, reqRetryAction) => {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        Account account = Singleton<Account>.instance;
                        _refreshcount = account.guildShopRefreshCount = (short)value.result;
                        account.guildShopRefreshTime = TimeManager.serverTime;

                        account.reqGetShopBuyInfos(updateContents);

                        int buyCount = (int)PropertyTable.getUint32("count.max.guild.store.refresh");
                        guiLinker.refreshButton.text = string.Format(L10n.getText("txt_ui_totalwar_shop_refresh"), buyCount - _refreshcount);

                        ConsumableItemType.Value itemType = subcash ? ConsumableItemType.Value.SubCash : ConsumableItemType.Value.Cash;
                        uint sumPrice = subcash ? sumsubcost : sumcost;

                        MonoSingleton<ContentManager>.instance.pushGameConfigToUse(itemType, sumPrice);
                    }
                    else
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, reqRetryAction);
                    }
                });
        }

        /// <summary>
        /// Passing openGuildShopPopup as the callback makes a full reinitialization and grid
        /// rebuild run once the account data is refreshed.
        /// </summary>
        void reqShopBuyInfos()
        {
           Singleton<Account>.instance.reqGetShopBuyInfos(openGuildShopPopup);
        }

        /// <summary>
        /// Blocks the reroll when the daily maximum is used up, or when isRefreshshop reports true.
        /// Otherwise it prices the reroll by doubling per use: a base cash cost of 10 with 2
        /// rerolls used gives 10 × 2² = 40.
        /// </summary>
        public void gevRefresh()
        {
            int buyCount = (int)PropertyTable.getUint32("count.max.guild.store.refresh");

            if (_refreshcount >= buyCount)
            {
                return;
            }

            if (isRefreshshop())
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_guildshop_cant_refesh"), null);
                return;
            }

            const int REFESH_COUNT = 2;
            int subcash = (int)PropertyTable.getUint32("cost.guild.shop.refresh.subcash");
            int cash = (int)PropertyTable.getUint32("cost.guild.shop.refresh.cash");

            int refreshCount = buyCount - _refreshcount;
            uint sumsubcost = (uint)(subcash * Mathf.Pow(REFESH_COUNT, _refreshcount));
            uint sumcost = (uint)(cash * Mathf.Pow(REFESH_COUNT, _refreshcount));
            

            // When the computed cash total is zero, both totals fall back to the base property
            // values.
            if (sumcost == 0)
            {
                sumsubcost = (uint)subcash;
                sumcost = (uint)cash;
            }

            MonoSingleton<CommonPayBox>.instance.multiplePurchaseTextOnly(PaymentMethod.SubCash, sumsubcost, PaymentMethod.Cash, sumcost, 
                L10n.getText("txt_ui_refresh"), string.Format(L10n.getText("txt_msg_totalwar_shop_refreshitem"), refreshCount, buyCount),
                (action) => 
                {
                    // Exit cancels; UsePaymentType1 means sub-cash, and any other action pays with
                    // cash.
                    if(action != PaymentMessageBoxAction.Exit)
                    {
                        reqRefreshShopItem(action == PaymentMessageBoxAction.UsePaymentType1, sumcost, sumsubcost);
                    }
                }, null, L10n.getText("txt_msg_totalwar_shop_refreshtime"));
        }

        /// <summary>
        /// Stops the countdown before hiding, so no timer tick or midnight re-fetch runs while the
        /// popup is closed.
        /// </summary>
        public void gevClose()
        {
            if (_updateCorutine != null)
            {
                StopCoroutine(_updateCorutine);
            }

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Instantiates the help page prefab on first use and initializes it for the guild shop
        /// category; later calls only rewind it to page 0 and show it again.
        /// </summary>
        public void gevHelpPage()
        {
            if (helpPage == null)
            {
                GameObject loadPrefab = MonoSingleton<ResourceManager>.instance.loadTutorialPrefab(guiHelpPage.prefabName);
                GameObject go = NGUITools.AddChild(guiHelpPage.addRoot, loadPrefab);

                if (null != go)
                {
                    this.helpPage = go.GetComponent<HelpPage>();
                    this.helpPage.initialize(Protocol.TutorialCategory.guildShop, 0);
                }
            }
            else
            {
                helpPage.setStartPage(0);
                this.helpPage.gameObject.SetActive(true);
            }
        }
    }
}
