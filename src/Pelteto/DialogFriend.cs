/*
 * Runs a friends dialog with three tabs: game friends, messenger friends, and an acceptance tab
 * split into requests from others and requests sent by this player. On activation it maps the tab
 * enums to grids, scroll views and page roots taken from guiLinker, then opens the game friends
 * tab. On the first load it chains four server requests (friend list, my requests, requests to me,
 * recommendations) before the first redraw. Later tab switches make one request that ends in
 * updateContents. Each item's buttons are wired to handlers that call SessionManager, update
 * Account's lists locally on success and redraw. Most failure paths reload a list and pass the
 * error to SessionManager with its retry callback.
 */
using UnityEngine;
using System.Collections;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// Holds per-dialog state in recommendList, pageType, subPageType and the cached limits, while
    /// friend lists themselves live on Account.instance and are read fresh on every redraw.
    /// </summary>
    public class DialogFriend : DialogBase
    {
        /// <summary>
        /// Boundary is used as the count of sub-tabs (2) in loops and as the "none selected" value
        /// for subPageType.
        /// </summary>
        public enum FriendsSubTabType
        {
            OtherReuqests = 0,
            MyRequests,
            Boundary,
        }

        /// <summary>
        /// Boundary (3) ends the tab loops and starts pageType as "no tab", so the first changeTab
        /// is never skipped. The acceptance tab (2) has no entry in pageRoots or gridRoots and
        /// draws through the sub-tab dictionaries instead.
        /// </summary>
        public enum FriendsTabType
        {
            GameFriends = 0,
            MessengerFriends,
            AcceeptFriends,
            Boundary
        }

        /// <summary>
        /// Key comparer for the tab-keyed dictionaries; it compares enum values directly and hashes
        /// with the enum's own hash.
        /// </summary>
        public class FriendsTabTypeComparer : IEqualityComparer<FriendsTabType>
        {
            public bool Equals(FriendsTabType x, FriendsTabType y)
            {
                return x == y;
            }

            public int GetHashCode(FriendsTabType obj)
            {
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Same value comparison for the sub-tab-keyed dictionaries.
        /// </summary>
        public class FriendsSubTabTypeComparer : IEqualityComparer<FriendsSubTabType>
        {
            public bool Equals(FriendsSubTabType x, FriendsSubTabType y)
            {
                return x == y;
            }

            public int GetHashCode(FriendsSubTabType obj)
            {
                return obj.GetHashCode();
            }
        }


        [SerializeField] private GUIFriends guiLinker;
        /// <summary>
        /// Built once by initTabPageRoots from the parent of each grid controller and kept across
        /// close and reopen, because the builders skip dictionaries that already exist.
        /// </summary>
        private Dictionary<FriendsTabType, GameObject> pageRoots;
        private Dictionary<FriendsTabType, GridController> gridRoots;
        private Dictionary<FriendsTabType, UIScrollView> scrollViews;
        /// <summary>
        /// Indexed by FriendsSubTabType; these are the pages, grids and scroll views used while the
        /// acceptance tab is shown.
        /// </summary>
        private Dictionary<FriendsSubTabType, GameObject> subPageRoots;
        private Dictionary<FriendsSubTabType, GridController> subGridRoots;
        private Dictionary<FriendsSubTabType, UIScrollView> subScrollViews;

        /// <summary>
        /// Keyed by account id, so a duplicate id in a server list keeps only the last entry.
        /// Entries are removed once a proposal to that account succeeds.
        /// </summary>
        private Dictionary<AccountId, FriendAccountInfo> recommendList = new Dictionary<AccountId, FriendAccountInfo>(new AccountIdComparer());

        /// <summary>
        /// Starts as Boundary so the first changeTab(GameFriends) runs its request instead of
        /// returning early.
        /// </summary>
        FriendsTabType pageType = FriendsTabType.Boundary;
        FriendsSubTabType subPageType = FriendsSubTabType.Boundary;
        /// <summary>
        /// Set after the first recommendation response, success or failure. From then on the game
        /// friends tab skips the four-step initial chain and reloads only the friend list.
        /// </summary>
        private bool recievedFromServer;
        /// <summary>
        /// Both limits are cached on first activation. A zero value in the property table makes
        /// them be read again on every activation.
        /// </summary>
        int maxProposeCount = 0;
        int maxProposedCount = 0;
        /// <summary>
        /// Cleared by closeDialogMenu so the next activation re-runs init and reloads the game
        /// friends tab.
        /// </summary>
        bool initialized = false;


    	void Awake()
    	{
            // Subscribes updatePageItems so a proposal made in the search popup redraws the
            // current grid. This runs once per Awake, so it is not subscribed again on each
            // activation.
            DialogFriendsSearch searchPopup = guiLinker.searchPopup.GetComponent<DialogFriendsSearch>();

            if (null != searchPopup )
            {
                searchPopup.eventProposeFriend += updatePageItems;
            }
    	}

        public override void closeDialogMenu()
        {
            // Forces the next onActivateDialogMenu to go through init again. The built
            // dictionaries are kept.
            initialized = false;
            base.closeDialogMenu();
        }

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            // Sets the dialog title from the localized friends text through the base class's
            // two-argument init.
            init(L10n.getText("txt_ui_friend"), gameObject);

            if (maxProposeCount == 0)
            {
                maxProposeCount = (int)PropertyTable.getUint32("count.max.propose.friend.count");
            }
            if (maxProposedCount == 0)
            {
                maxProposedCount = (int)PropertyTable.getUint32("count.max.proposed.friend.count");
            }

            // Only the first activation after a close rebuilds state and requests data; a repeated
            // activation while still initialized changes nothing.
            if (!initialized)
            {
                init();
            }
        }


        void init()
        {
            // The dictionaries must exist before changeTab, because its server callbacks end in
            // updateContents, which indexes them.
            initTabPageRoots();
            initTabGridRoots();

            // Reset so changeTab does not return early when the dialog is reopened on the game
            // friends tab it was last left on.
            pageType = FriendsTabType.Boundary;
            changeTab(FriendsTabType.GameFriends);

            initialized = true;
        }

        void initTabPageRoots()
        {
            if (null == pageRoots)
            {
                pageRoots = new Dictionary<FriendsTabType, GameObject>(new FriendsTabTypeComparer());
                // Stops before AcceeptFriends, so only GameFriends and MessengerFriends get roots
                // here: guiLinker.gridControllers is read at indices 0 and 1.
                for (int i = 0; i < (int)FriendsTabType.AcceeptFriends; i++)
                {
                    pageRoots.Add((FriendsTabType)i, guiLinker.gridControllers[i].gameObject.transform.parent.gameObject);
                }
            }

            if (null == subPageRoots)
            {
                subPageRoots = new Dictionary<FriendsSubTabType, GameObject>(new FriendsSubTabTypeComparer());
                // Reads guiLinker.subGridControllers at indices 0 and 1, which must line up with
                // OtherReuqests and MyRequests.
                for (int i = 0; i < (int)FriendsSubTabType.Boundary; i++)
                {
                    subPageRoots.Add((FriendsSubTabType)i, guiLinker.subGridControllers[i].gameObject.transform.parent.gameObject);
                }
            }
        }

        void initTabGridRoots()
        {
            if (null == gridRoots)
            {
                gridRoots = new Dictionary<FriendsTabType, GridController>(new FriendsTabTypeComparer());
                scrollViews = new Dictionary<FriendsTabType, UIScrollView>(new FriendsTabTypeComparer());
                // Uses the same index ordering as pageRoots, so guiLinker.gridControllers[i] and
                // guiLinker.scrollViews[i] must describe the same tab.
                for (int i = 0; i < (int)FriendsTabType.AcceeptFriends; i++)
                {
                    gridRoots.Add((FriendsTabType)i, guiLinker.gridControllers[i]);
                    scrollViews.Add((FriendsTabType)i, guiLinker.scrollViews[i]);
                }
            }

            if (null == subGridRoots)
            {
                subGridRoots = new Dictionary<FriendsSubTabType, GridController>(new FriendsSubTabTypeComparer());
                subScrollViews = new Dictionary<FriendsSubTabType, UIScrollView>(new FriendsSubTabTypeComparer());
                for (int i = 0; i < (int)FriendsSubTabType.Boundary; i++)
                {
                    subGridRoots.Add((FriendsSubTabType)i, guiLinker.subGridControllers[i]);
                    subScrollViews.Add((FriendsSubTabType)i, guiLinker.subScrollViews[i]);
                }
            }

            // Hides the recommendation grid until updateRecommendFriends turns it on during the
            // first redraw.
            guiLinker.gridRecommend.gameObject.SetActive(false);
        }


        void changeTab(FriendsTabType target)
        {
        	// Re-selecting the current tab makes no request and no redraw.
        	if (pageType == target)
        	{
        		return;
        	}

        	pageType = target;
            // Entering the acceptance tab always lands on the requests-from-others sub-tab; the
            // switch below sets this again before requesting that list.
            if (FriendsTabType.AcceeptFriends == pageType)
            {
                subPageType = FriendsSubTabType.OtherReuqests;
            }

        	switch (pageType)
        	{
        	case FriendsTabType.GameFriends:
                // After the first load only the friend list is refetched. Before it,
                // reqFriendList_Init fetches all three lists and the recommendations in sequence.
                if (recievedFromServer)
                {
                    reqFriendList();
                }
                else
                {
                    reqFriendList_Init();
                }
        		break;
        	// Selecting messenger friends sends no request and leaves the view as it was;
        	// gevTabMessengerFriends shows a notice instead.
        	case FriendsTabType.MessengerFriends:
        		break;
        	case FriendsTabType.AcceeptFriends:
                subPageType = FriendsSubTabType.OtherReuqests;
                // The unforced request is passed false for its force flag; updateContents runs
                // when Account's request completes.
                reqFriendRequestedList(false);
        		break;
        	default:
        		break;
        	}
        }


        void changeSubTab(FriendsSubTabType target)
        {
            if (subPageType == target)
            {
                return;
            }

            subPageType = target;
            // Each sub-tab reloads its own list without forcing. Any other value (Boundary) only
            // redraws.
            switch (target)
            {
            case FriendsSubTabType.OtherReuqests: reqFriendRequestedList(false); break;
            case FriendsSubTabType.MyRequests: reqFriendRequestListByMe(false); break;
            default: updateContents(); break;
            }
        }


        void updateContents()
        {
            // Redraws everything from the current pageType, subPageType, recommendList and Account
            // lists. It is the common completion callback for the requests below.
            base.uiUpdate();
            updateTabButtons();

            updateRecommendFriends();
            updatePageRoots();
            updatePageItems();
            updateFriendsCount();
        }

        void updateTabButtons()
        {
            UIToggle[] tabs = guiLinker.tabs;
            for (int i = 0;i < tabs.Length; i++)
            {
                // The toggle at index i stays on only when i equals the selected tab's enum value,
                // so guiLinker.tabs must be ordered like FriendsTabType and subTabs like
                // FriendsSubTabType.
                tabs[i].Set((int)pageType == i);
            }

            UIToggle[] subTabs = guiLinker.subTabs;
            for (int i = 0; i < subTabs.Length; i++)
            {
                subTabs[i].Set((int)subPageType == i);
            }

            Account account = Account.instance;
            bool hasRequestedFriends = account.hasFriendReqeust;
            // The game friends badge shows while Account reports a sendable fatigue gift. The
            // acceptance tab badge and the sub-tab badge share the pending-request flag.
            guiLinker.tabNewFlags[(int)FriendsTabType.GameFriends].SetActive(account.sendableFatigueToFriends);
            guiLinker.tabNewFlags[(int)FriendsTabType.AcceeptFriends].SetActive(hasRequestedFriends);
            guiLinker.subTabNewFlag[(int)FriendsSubTabType.OtherReuqests].SetActive(hasRequestedFriends);

        }

        void updatePageRoots()
        {
            for (int i = 0; i < (int)FriendsTabType.Boundary; i++)
            {
                // The acceptance tab has no entry here, so this guard skips it; its visible
                // content comes from tabObjectRoots and the sub-page roots.
                if (pageRoots.ContainsKey((FriendsTabType)i))
                {
                    pageRoots[(FriendsTabType)i].SetActive((int)pageType == i);
                }

                // common tab root@mission
                if (null != guiLinker.tabObjectRoots[i])
                    guiLinker.tabObjectRoots[i].SetActive((int)pageType == i);
            }

            // The sub-pages are switched even when another tab is shown, because their visibility
            // depends only on subPageType.
            for (int i = 0; i < (int)FriendsSubTabType.Boundary; i++)
            {
                subPageRoots[(FriendsSubTabType)i].SetActive((int)subPageType == i);
            }
        }

        void updatePageItems()
        {
            // The messenger tab has no grid, so nothing is cleared or drawn for it.
            if (FriendsTabType.MessengerFriends == pageType)
            {
                return;
            }

            GridController gridController = null;
            UIScrollView scrollView = null;
            Dictionary<AccountId, FriendAccountInfo> friendsInfo = null;

            switch (pageType)
            {
            case FriendsTabType.GameFriends:
                friendsInfo = Account.instance.friends;
                gridController = gridRoots[pageType];
                scrollView = scrollViews[pageType];

                break;
            case FriendsTabType.MessengerFriends:

                break;
            case FriendsTabType.AcceeptFriends:
                // In the acceptance tab the grid follows subPageType, and the data source is
                // chosen by the inner switch.
                gridController = subGridRoots[subPageType];
                scrollView = subScrollViews[subPageType];

                switch (subPageType)
                {
                case FriendsSubTabType.OtherReuqests:
                    friendsInfo = Account.instance.requestedFriends;
                    break;

                case FriendsSubTabType.MyRequests:
                    friendsInfo = Account.instance.requestFriendsByMe;
                    break;
                }
               
                break;
            }


            // Existing items are cleared first, so an empty list leaves an empty grid rather than
            // stale rows.
            gridController.removeAllItem();
            if (null == gridController || null == friendsInfo || 0 >= friendsInfo.Count)
            {
                return;
            }

            Dictionary<AccountId, FriendAccountInfo>.Enumerator enumerator = friendsInfo.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Each row gets fresh event subscriptions from createItem before its data is set.
                GameObject item = createItem(gridController);
                setFriendItemData(item, enumerator.Current.Value);
            }

            // Grid layout runs once after all rows are added, and then the scroll view goes back
            // to its start.
            gridController.reposition();
            scrollView.ResetPosition();
        }

        void updateRecommendFriends()
        {
            GridController gridController = guiLinker.gridRecommend;
            // Shown on every redraw, reversing the hide done in initTabGridRoots.
            gridController.gameObject.SetActive(true);
            gridController.removeAllItem();

            if (null == recommendList || 0 >= recommendList.Count)
            {
                return;
            }

            Dictionary<AccountId, FriendAccountInfo>.Enumerator enumerator = recommendList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                GameObject item = createItem (gridController);
                setFriendItemData(item, enumerator.Current.Value);
            }

            gridController.reposition();
            guiLinker.scrollViewRecommend.ResetPosition();
        }

        /// <summary>
        /// Returns null for an id that is not in the current recommendations, for example one
        /// already proposed.
        /// </summary>
        FriendAccountInfo getRecommendedFriend(AccountId id)
        {
            if (false == recommendList.ContainsKey(id))
            {
                return null;
            }

            return recommendList[id];
        }

        void removeRecommendedFriend(AccountId id)
        {
            if (false == recommendList.ContainsKey(id))
            {
                return;
            }

            recommendList.Remove(id);
        }

        GameObject createItem(GridController gridCtrl)
        {
            // Every action button on a row calls back into this dialog. The handlers take the
            // row's account id, or an avatar id for the detail view.
            GameObject createdItem = gridCtrl.addItem(false);
            DialogFriendsItem friendItem = createdItem.GetComponent<DialogFriendsItem>();

            friendItem.eventProposeFriend += reqProposeFriend;
            friendItem.eventFriendDetail += reqFriendDetail;
            friendItem.eventFriendlyMatch += reqFriendlyMatch;
            friendItem.eventDeleteFriend += reqDeleteFriend;
            friendItem.eventSendFatigue += reqSendFatigueToSingle;

            friendItem.eventAcceptFriend += reqAcceptProposal;
            friendItem.eventRejectFriend += reqRejectProposal;
            friendItem.eventWithdrawFriend += reqWithdrawRequest;

            return createdItem;
        }

        void setFriendItemData(GameObject item, FriendAccountInfo info)
        {
            DialogFriendsItem dfi = item.GetComponent<DialogFriendsItem>();
            dfi.setData(info);
        }

        void updateFriendsCount()
        {
            Account account = Account.instance;
            // Shows the current friend count against the configured maximum, for example 12/50
            // with 12 friends and a limit of 50.
            guiLinker.friendsCount.text = string.Format("{0}/{1}", account.friends.Count, PropertyTable.getUint32("count.max.friend.count"));

            // The request counter follows the sub-tab even when the acceptance tab is hidden. The
            // limits come from the values cached on activation.
            switch (subPageType)
            {
            case FriendsSubTabType.OtherReuqests:
                guiLinker.requestedFriendsCount.text = string.Format("{0}/{1}", account.requestedFriends.Count, maxProposedCount);
                break;

            case FriendsSubTabType.MyRequests:
                guiLinker.requestedFriendsCount.text = string.Format("{0}/{1}", account.requestFriendsByMe.Count, maxProposeCount);
                break;
            }

        }

        /// <summary>
        /// Replaces the recommendations completely. A null list leaves them empty.
        /// </summary>
        void setRecommendFriends(List<FriendAccountInfo> list)
        {
            recommendList.Clear();
            if (null == list )
            {
                return;
            }

            // Shuffles the caller's list in place: each position i swaps with a random index from
            // i to Count-1, and Unity's integer Range excludes the maximum. With three entries,
            // i=0 picks from 0..2, i=1 from 1..2, and i=2 can only swap with itself.
            for(int i = 0; i < list.Count; i++)
            {
                FriendAccountInfo nChangeIndex = list[i];
                int nTargetIndex = UnityEngine.Random.Range(i, list.Count);

                list[i] = list[nTargetIndex];
                list[nTargetIndex] = nChangeIndex;
            }


            for (int i = 0; i < list.Count; i++)
            {
                // Null entries are skipped here, after the shuffle, so they take part in the swaps
                // but are never stored.
                if (null == list[i])
                {
                    continue;
                }

                recommendList[list[i].accountId] = list[i];
            }
        }

        void setResultSendFatigueToAll(FriendSendCashPointAll result)
        {
            // A successful call with no body is treated as out of sync, and the friend list is
            // reloaded.
            if (null == result)
            {
                reqRefreshFriendList();
                return;
            }

            Account a = Account.instance;
            HashSet<AccountId> ids = new HashSet<AccountId>();
            foreach( AccountId id in result.sendedFriend )
            {
                ids.Add(id);
            }

            // Stamps the server's send time on just the friends the server reports as sent, then
            // redraws their rows.
            a.updateFriendsSendFatigueTime(result.sendTime, ids);
            updatePageItems();
            string message = string.Format(L10n.getText("txt_msg_friends_fatigue_all_receive"), result.point, L10n.getText("txt_ui_cash_points"));

            // The quest count and the reward popup entry are recorded only when the player
            // confirms the message with Ok.
            CommonMessageBox.instance.showOk(message, (MessageBoxAction clickedType) =>
                {
                    if (MessageBoxAction.Ok == clickedType)
                    {
                        a.questMgr.addCount(QuestTargetType.SendFriendGiftCount, (uint)result.point);
                        ContentManager.instance.pushGameConfig(ConsumableItemType.Value.FriendCashPoint, (uint)result.point);     // for game message popup
                    }
                }
            );
        }

        //------------------------ request Operation ------------------------
        void reqFriendList_Init()
        {
            // Start of the first-load chain. Each step's completion starts the next: friend list,
            // requests sent by me (forced), requests to me (unforced), recommendations.
            Account.instance.reqFriendList(reqFriendRequestListByMe_Init);
        }

        void reqFriendRequestListByMe_Init()
        {
            Account.instance.reqFriendRequestListByMe(reqFriendRequestedList_Init, true);
        }

        void reqFriendRequestedList_Init()
        {
            // The final step hands off to reqRecommendFriends, whose success callback performs the
            // first full redraw.
            Account.instance.reqFriendRequestedList(reqRecommendFriends, false);
        }

        void reqFriendList()
        {
            Account.instance.reqFriendList(updateContents);
        }
        
        void reqFriendRequestListByMe(bool force)
        {
            Account.instance.reqFriendRequestListByMe(updateContents, force);
        }

        void reqFriendRequestedList(bool force)
        {
            Account.instance.reqFriendRequestedList(updateContents, force);
        }

        void reqRefreshFriendList()
        {
            Account.instance.reqRefreshFriendList(updateContents);
        }

        void reqRecommendFriends()
        {
            // Shared by the first-load chain. On success it stores the new recommendations and
            // redraws everything.
            SessionManager.instance.getRecommandFriends(Account.instance.id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    setRecommendFriends(value.list);
                    updateContents();
                }
                else
                {
                    // On failure the friend list is reloaded, and the error goes to SessionManager
                    // together with the retry callback.
                    reqRefreshFriendList();
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }

                // Runs on both outcomes, so later visits to the game friends tab use the short
                // reload path.
                recievedFromServer = true;
            });
        }

        void reqSendFatigueToAll()
        {
            SessionManager.instance.sendCashPointToAllFriends(Account.instance.id, (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        setResultSendFatigueToAll(value);
                    }
                    else
                    {
                        reqRefreshFriendList();
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }

        //------------------------ feedback Operation ------------------------

        void reqAcceptProposal(AccountId id)
        {
            Account account = Account.instance;
            SessionManager.instance.acceptFriendRequest(
                account.id,
                id,
                (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        // The accepted player's info is read from Account's list of requests
                        // received and added to the friend list before the redraw.
                        FriendAccountInfo info = account.getRequestedFriend(id);
                        account.addFriend(info);
                        updateContents();
                    }
                    else
                    {
                        reqRefreshFriendList();
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }

        void reqRejectProposal(AccountId id)
        {
            Account account = Account.instance;
            SessionManager.instance.rejectFriendRequest(
                account.id,
                id,
                (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        // A rejected id is removed from both request lists locally, so neither
                        // sub-tab keeps a stale row.
                        account.removeRequestedFriend(id);
                        account.removeFriendRequestByMe(id);
                        updateContents();
                    }
                    else
                    {
                        // On failure the requests-to-me list is reloaded with force set, and the
                        // error is reported with its retry.
                        reqFriendRequestedList(true);
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }

        void reqWithdrawRequest(AccountId id)
        {
            Account account = Account.instance;
            SessionManager.instance.requestFriendCancel(
                account.id,
                id,
                (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        // Withdrawing removes the id from both request lists locally, in the
                        // reverse order of rejection. A failure forces a reload of the list of
                        // requests sent by me.
                        account.removeFriendRequestByMe(id);
                        account.removeRequestedFriend(id);
                        updateContents();
                    }
                    else
                    {
                        reqFriendRequestListByMe(true);
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }

        void reqRefreshRecommendList()
        {
            // Refreshes only the recommendation grid. On failure nothing is reloaded and only the
            // error handler runs.
            SessionManager.instance.getRecommandFriends(Account.instance.id, (requestResultCode, value, retryCallback) =>
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        setRecommendFriends(value.list);
                        updateRecommendFriends();
                    }
                    else
                    {
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }

        void reqProposeFriend(AccountId id)
        {
            Account account = Account.instance;
            SessionManager.instance.requestFriend(
                account.id, 
                id, 
                (requestResultCode, value, retryCallback) => 
                {
                    if (SessionManager.isOK(requestResultCode))
                    {
                        // The proposed account moves from recommendList into Account's list of
                        // requests sent by me. getRecommendedFriend returns null for an id that is
                        // not recommended.
                        FriendAccountInfo info = getRecommendedFriend(id);
                        account.addFriendRequestListByMe(info);
                        removeRecommendedFriend(id);
                        updateContents();
                        updateRecommendFriends();
                    }
                    else
                    {                               
                        SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                    }
                }
            );
        }
        
        void reqFriendDetail(AvatarId id)
        {
            // Opens the other player's profile by avatar id. A failure refreshes the friend list
            // and only logs the error, with no retry offered.
            SessionManager.instance.getOtherUserInfoByAvatarId(id, (requestResultCode, userInfo, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    DialogMenuManager.instance.openUserInfo(userInfo);
                }
                else
                {
                    reqRefreshFriendList();
                    SessionManager.instance.logErrorMessage(requestResultCode);
                }
            });
        }

        void reqSendFatigueToSingle(AccountId id, Action<DateTime> callback)
        {
            SessionManager.instance.sendCashPointToFriend(Account.instance.id, id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    Account account = Account.instance;
                    HashSet<AccountId> ids = new HashSet<AccountId>();
                    ids.Add(id);

                    // Only this friend's send time is updated. The quest count and popup entry are
                    // recorded at once here, unlike the send-to-all path, which waits for Ok.
                    account.updateFriendsSendFatigueTime(value.sendTime, ids);
                    updateContents();

                    account.questMgr.addCount(QuestTargetType.SendFriendGiftCount, (uint)value.point);
                    ContentManager.instance.pushGameConfig(ConsumableItemType.Value.FriendCashPoint, (uint)value.point);     // for game message popup
                    // Gives the row the server's send time after the redraw.
                    callback(value.sendTime);
                }
                else
                {
                    reqRefreshFriendList();
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        void reqFriendlyMatch(AccountId id)
        {
            // Shows the localized notice from txt_msg_will_add_function in a message box and sends
            // no request.
            string message = string.Format(string.Concat("{0}"), L10n.getText("txt_msg_will_add_function"));
            CommonMessageBox.instance.showOk(message);
        }

        void reqDeleteFriend(AccountId id)
        {
            SessionManager.instance.deleteFriend(Account.instance.id, id, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    Account.instance.removeFriend(id);
                    updateContents();
                }
                else
                {
                    reqRefreshFriendList();
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }


        public void gevTabGameFriends()
        {
        	changeTab(FriendsTabType.GameFriends);
        }


        public void gevTabMessengerFriends()
        {
        	changeTab(FriendsTabType.MessengerFriends);
            // The notice includes the enum name of pageType, which changeTab has just set to
            // MessengerFriends.
            CommonMessageBox.instance.showOk(string.Concat("[ ", pageType.ToString(), " ] ", L10n.getText("txt_msg_will_add_function")));
        }


        public void gevTabAcceepFriends()
        {
        	changeTab(FriendsTabType.AcceeptFriends);
        }

        public void gevSubTabOtherReuqests()
        {
            changeSubTab(FriendsSubTabType.OtherReuqests);
        }

        public void gevSubTabMyRequests()
        {
            changeSubTab(FriendsSubTabType.MyRequests);
        }

        public void gevSendAll()
        {
            // 할 게 없으면 return
            Account account = Account.instance;
            if (0 >= account.friends.Count)
            {
                return;
            }

            // 모두 다 보냈다면 return
            int numberOfSent = 0;
            Dictionary<AccountId, FriendAccountInfo> friends = account.friends;
            Dictionary<AccountId, FriendAccountInfo>.Enumerator enumerator = friends.GetEnumerator();
            // A friend counts as already sent when its last send time is less than 24 hours ago.
            // With 5 friends and 3 sent within the day, 3 != 5, so the confirmation is shown.
            TimeSpan oneday = new TimeSpan(24, 0, 0);

            while (enumerator.MoveNext())
            {
                FriendAccountInfo info = enumerator.Current.Value;
                if (false == info.sendTime.isPassedMoreTime(oneday))
                {
                    ++numberOfSent;
                }
            }

            if (friends.Count == numberOfSent)
            {
                CommonMessageBox.instance.showOk(string.Format(L10n.getText("txt_msg_friends_sended_all_fatigue"), L10n.getText("txt_ui_cash_points")));
                return;
            }
              

            // 매일 모두에게 보내도 되는 갯수, 현재는 1개라고 가정
            CommonMessageBox.instance.showYesNo(string.Format(L10n.getText("txt_msg_friends_send_fatigue_all"), 1, L10n.getText("txt_ui_cash_points")), (MessageBoxAction clickedType) =>
            {
                if (MessageBoxAction.Yes == clickedType)
                {
                    reqSendFatigueToAll();
                }
            }
            );
        }

        public void gevSearchFriends()
        {
            // Activates the search popup and then calls its OnEnable directly.
            guiLinker.searchPopup.SetActive(true);
            DialogFriendsSearch searchPopup = guiLinker.searchPopup.GetComponent<DialogFriendsSearch>();

            if (null != searchPopup)
            {
                searchPopup.OnEnable();
            } 
        }

        public void gevRefresh()
        {
            // Fetches a fresh set of recommendations; the friend lists are left as they are.
            reqRefreshRecommendList();
        }
    }
}
