/*
 * Runs the total war lobby. It shows an icon for each stored party and ten challenger slots, along
 * with the coin, ticket, daily charge and refresh counters. It also offers editing and swapping
 * parties, the shop, and paid refreshes of the challenger list. On activation, it asks the server
 * for the parties and draws the icons when the reply arrives. The target list is fetched only when
 * none is cached; otherwise the cached list is drawn. A once-per-second coroutine resets the daily
 * counters when the server date changes. Deactivation saves changed parties and stops both
 * coroutines, and closing releases the total war group.
 */
using System;
using System.Collections;
using UnityEngine;
using Pelteto.Protocol;


namespace Pelteto
{

	public class DialogTotalWarLobby : DialogBase
	{
        [SerializeField] private TotalLobbyUIInfo guiLinker;
        [SerializeField] private Transform[] _teamStand;
        [SerializeField] private UIScrollView _scrollView;
        [SerializeField] private GridController _gridController;
        [SerializeField] private TotalWarChallengerPopup totalWarChallengerPopup;

        public GameObject prefabConsumableItemsPopup;

        private Account _account;

        /// <summary>
        /// Sized to _teamStand in Awake, with one icon object and one TotalWarTeamIcon per stand.
        /// Both are filled by setTeamIcons.
        /// </summary>
        private GameObject[] _teamIconObjects;
        private TotalWarTeamIcon[] _teamIcons;

        private SupporterManager _supporterManager;

        GameObject _totalWarShopObject;

        DialogTotalwarShop _dialogTotalWarShop;

        GameObject shopConsumableItemsPopupObject;
        ShopConsumableItemsPopup shopConsumableItemsPopup;

        /// <summary>
        /// Handle of the coroutine that rebuilds the challenger grid, kept so deactivation can stop
        /// it.
        /// </summary>
        Coroutine _updateTotalWarTargetListCoroutine;

        private Coroutine _checkTotalWarTimeCoroutine;

        private void Awake()
        {
            _account = Singleton<Account>.instance;

            int teamLength = _teamStand.Length;
            _teamIconObjects = new GameObject[teamLength];
            _teamIcons = new TotalWarTeamIcon[teamLength];

            _supporterManager = Singleton<SupporterManager>.instance;
        }

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();
            init(L10n.getText("txt_ui_totalwar_lobby_title"), base.gameObject);

            // setTeamIcons runs only as the callback of the party request, so the icons show the
            // server's parties.
            _supporterManager.reqGetTotalWarParty(setTeamIcons);

            // A target list already held by the manager is reused across openings. Only a missing
            // list is requested.
            if (shouldReqTargetList()) {
                reqGetTargetList();
            }
            else {
                _updateTotalWarTargetListCoroutine = StartCoroutine(updateTotalWarTargetList());
            }

            _checkTotalWarTimeCoroutine = StartCoroutine(checkTotalWarTime());

            updateAdventureCoin();
            updateTotalWarCharge();
            updateTotalWarTicket();
            updateRefreshCount();

            totalWarChallengerPopup.gameObject.SetActive(false);

            // The help page opens automatically only the first time, and then the flag is set.
            if (!Settings.isDisplayedHelpPage(TutorialCategory.totalWar)) {
                gevShowHelp();
                Settings.setDisplayedHelpPage(TutorialCategory.totalWar, true);
            }
        }
        
        public override void onDeactivateDialogMenu()
        {
            base.onDeactivateDialogMenu();

            // The parties are sent to the server only if the manager reports a change.
            if (_supporterManager.isTotalWarPartyChanged()) {
                _supporterManager.reqSaveTotalWarParty();
            }

            // Both handles are cleared after stopping, so a later deactivation skips them.
            if (_checkTotalWarTimeCoroutine != null) {
                StopCoroutine(_checkTotalWarTimeCoroutine);
                _checkTotalWarTimeCoroutine = null;
            }

            if (_updateTotalWarTargetListCoroutine != null) {
                StopCoroutine(_updateTotalWarTargetListCoroutine);
                _updateTotalWarTargetListCoroutine = null;
            }
        }
        
        public override void closeDialogMenu()
        {
            base.closeDialogMenu();
            _supporterManager.releaseTotalWarGroup();
        }
        
        public void open()
        {
            guiLinker.accountName.text = Singleton<Account>.instance.accountNick;
        }
        
        public void updateAdventureCoin()
        {
            guiLinker.adventureCoin.text = L10n.toIntString(_account.adventureCoin);
        }

        public void updateTotalWarTicket()
        {
            guiLinker.totalWarTicketCount.text = L10n.toIntString(_account.totalwarTicket);
        }

        /// <summary>
        /// If the last refresh fell on a different server date than today, the used count is reset
        /// to 0 on the client. The label receives remaining = max - used and max; with a max of 5
        /// and 2 used, it gets 3 and 5.
        /// </summary>
        public void updateRefreshCount()
        {
            DateTime updateTime = TimeManager.toServerLocalTime(_account.totalwarRefreshTime);
            if (!updateTime.Date.Equals(TimeManager.serverTime.Date))
            {
                _account.totalwarRefreshCount = 0;
            }
            
            guiLinker.totalWarRefreshCount.text = string.Format(L10n.getText("txt_ui_totalwar_refresh_count_2"), 
                PropertyTable.totalWarMaxRefreshCount - _account.totalwarRefreshCount, 
                PropertyTable.totalWarMaxRefreshCount);

        }

        /// <summary>
        /// On a new server date, the charge count is reset to 10. The label is formatted as
        /// count/10, for example "7/10".
        /// </summary>
        public void updateTotalWarCharge()
        {
            DateTime updateTime = TimeManager.toServerLocalTime(_account.totalwarTicketUseTime);
            if (!updateTime.Date.Equals(TimeManager.serverTime.Date))
            {
                _account.totalwarTicketChargeCount = 10;
            }

            guiLinker.totalWarChargeCount.text = string.Format("{0}/{1}", _account.totalwarTicketChargeCount, 10);
        }

        /// <summary>
        /// Creates or reuses an icon on each stand, then gives each party its icon by its offset
        /// from TotalWarParty1. This needs at least one stand per party. It is also called again
        /// after swaps.
        /// </summary>
        private void setTeamIcons()
        {
            for (int i = 0, count = _teamStand.Length; i < count; i++)
            {
                _teamIcons[i] = GUIObject.activate<TotalWarTeamIcon>(ref _teamIconObjects[i], "TotalWarTeamIcon", _teamStand[i]);
            }

            for (PartyType team = PartyType.TotalWarParty1; team < PartyType.TotalWarBoundary; ++team)
            {
                int teamIndex = team - PartyType.TotalWarParty1;
                RaidParty party = _supporterManager.getTotalWarParty(team);

                _teamIcons[teamIndex].setAvatars(team, party);
            }
        }
        
        private void reqGetTargetList()
        {
            // On success, the manager stores the list and the grid is rebuilt. On failure, the
            // result code and retry callback are handed to the session manager's error handling.
            MonoSingleton<SessionManager>.instance.getTargetList(Singleton<Account>.instance.id,
                delegate (RequestResultCode requestResultCode, TotalwarInfoList value, Action retryCallback)
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    _supporterManager.setTargetList(value.totalwarList);

                    _updateTotalWarTargetListCoroutine = StartCoroutine(updateTotalWarTargetList());
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        private void reqRefreshTargetList()
        {
            MonoSingleton<SessionManager>.instance.refreshTargetList(Singleton<Account>.instance.id, delegate (RequestResultCode requestResultCode, RefreshTotalwarListResult value, Action retryCallback)
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    _supporterManager.setTargetList(value.list);
                    _updateTotalWarTargetListCoroutine = StartCoroutine(updateTotalWarTargetList());

                    // The gold cost is passed to ContentManager. The used count is derived from
                    // the server's remaining count: with a max of 5 and 3 remaining, the used
                    // count is 2. The refresh time is then stamped so the daily reset check uses
                    // it.
                    MonoSingleton<ContentManager>.instance.pushGameConfigToUse(ConsumableItemType.Value.Gold, (uint) value.cost);
                    _account.totalwarRefreshCount = PropertyTable.totalWarMaxRefreshCount - value.remainCount;
                    _account.totalwarRefreshTime = TimeManager.serverTimeUTC.ToLocalTime();

                    updateRefreshCount();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        /// <summary>
        /// The grid is cleared and the new items are added one frame later. There are always ten
        /// slots, and the scroll view is then reset to its start.
        /// </summary>
        IEnumerator updateTotalWarTargetList()
        {
            _gridController.removeAllItem();
            yield return null;

            for (int i = 0; i < 10; i++)
            {
                addChallengerItem(i);
            }
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// Clicks reach selectChallenger through both the GridItemClick event and the icon's own
        /// delegate. When the target list exists, it is indexed for every slot from 0 to 9; a null
        /// entry falls back to a bot name by index.
        /// </summary>
        void addChallengerItem(int index)
        {
            GameObject challengerInfo = _gridController.addItem(true);

            GridItemClick itemClick = challengerInfo.GetComponent<GridItemClick>();
            itemClick.eventClicked += selectChallenger;

            TotalWarChallengerIcon challengerIcon = challengerInfo.GetComponent<TotalWarChallengerIcon>();
            challengerIcon.selectChallenger = selectChallenger;
            challengerIcon.setChallengerInfo(index);
            if (_supporterManager.totalWarTargetList != null && _supporterManager.totalWarTargetList[index] != null)
            {
                challengerIcon.setChallengerName(_supporterManager.totalWarTargetList[index]);
            }
            else
            {
                challengerIcon.setChallengerBotName((byte)index);
            }
        }

        /// <summary>
        /// The popup opens only from the callback of the enemy team request, receiving the lobby
        /// and the slot index.
        /// </summary>
        void selectChallenger(int index)
        {
            _supporterManager.reqGetEnemyTeamTotalwar(index, delegate()
            {
                totalWarChallengerPopup.gameObject.SetActive(true);
                totalWarChallengerPopup.setTotalWarLobby(this);
                totalWarChallengerPopup.setChallenger(index);
            });
        }
        
        /// <summary>
        /// A single WaitForSeconds instance is reused on every tick. Each counter is checked
        /// against today's server date, and each update method applies the reset itself.
        /// </summary>
        IEnumerator checkTotalWarTime()
        {
            var _waitTime = new WaitForSeconds(1);
            while (true)
            {
                yield return _waitTime;

                DateTime totalwarTicketUseServerTime = TimeManager.toServerLocalTime(_account.totalwarTicketUseTime);
                // 다음날이면 초기화
                if (!totalwarTicketUseServerTime.Date.Equals(TimeManager.serverTime.Date))
                {
                    updateTotalWarCharge();
                }

                DateTime totalwarRefreshServerTime = TimeManager.toServerLocalTime(_account.totalwarRefreshTime);
                if (!totalwarRefreshServerTime.Date.Equals(TimeManager.serverTime.Date))
                {
                    updateRefreshCount();
                }
            }
        }

        private bool shouldReqTargetList()
        {
            if (_supporterManager.totalWarTargetList == null) {
                return true;
            }
            return false;
        }


        
        /// <summary>
        /// Does nothing if no DialogMenuManager exists. Otherwise it always opens the editor on
        /// TotalWarParty1.
        /// </summary>
        public void gevEditTotalWarParty()
        {
            if (!MonoSingleton<DialogMenuManager>.hasInstance()) {
                return;
            }

            MonoSingleton<DialogMenuManager>.instance.openTotalWarEditParty(PartyType.TotalWarParty1);
        }

		public void gevOpenTotalWarShop()
		{
			// The shop popup is created or reused under this lobby. The lobby's coin label is
			// refreshed whenever the shop invokes the callback.
			_dialogTotalWarShop = GUIObject.activate<DialogTotalwarShop>(ref _totalWarShopObject, "DialogTotalwarShop(Popup)", transform);
			_dialogTotalWarShop.openTotalwarPopup();
			
			_dialogTotalWarShop.setUpdateLobby(() =>
			{
				updateAdventureCoin();
			});
		}
		
		public void gevRefreshChallengerList()
		{
            if (!_account.hasEnoughTotalWarRefreschCount()) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_totalwar_refresh_count_empty"));
                return;
            }

            // The cost grows linearly with the refreshes already used: cost = base × (used + 1).
            // With a base of 100 and 2 used, the cost is 300. The message shows the remaining
            // count as it stands before this refresh.
            uint refreshCost = (uint)(PropertyTable.totalWarMatchingRefreshCost * (_account.totalwarRefreshCount + 1));
			
            string message = string.Format(L10n.getText("txt_msg_totalwar_refresh_popup_2"),
                                            PropertyTable.totalWarMaxRefreshCount - _account.totalwarRefreshCount,
                                            PropertyTable.totalWarMaxRefreshCount);
            MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Gold, refreshCost, L10n.getText("txt_ui_totalwar_refresh"), message, (PaymentMessageBoxAction actionType) =>
            {
                // Only the OK action sends the refresh request, and any other action does nothing.
                if (actionType == PaymentMessageBoxAction.OK)
                {
                    reqRefreshTargetList();
                }
            });
		}

        public void gevSwapTeam1Team2()
        {
            // Swaps the two parties in the manager, then redraws the icons to match.
            _supporterManager.swapTotalWarParty(PartyType.TotalWarParty1, PartyType.TotalWarParty2);
            setTeamIcons();
        }
        
        public void gevSwapTeam2Team3()
        {
            _supporterManager.swapTotalWarParty(PartyType.TotalWarParty2, PartyType.TotalWarParty3);
            setTeamIcons();
        }
		
		public void gevShowHelp()
		{
			openHelpPage(TutorialCategory.totalWar);
		}
	}

	/// <summary>
	/// Marked [Serializable] so Unity can store it as a nested group of three labels in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class TotalwarGUI
	{
		public UILabel coin;
		public UILabel timer;
		public UILabel refreshButton;
	}
}
