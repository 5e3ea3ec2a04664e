/*
 * Runs the PvP arena dialog: three tab pages (match, rank, higher rank), a ticket countdown label,
 * reward claims and the matchmaking socket. Opening the dialog first requests the player's own
 * rank. It then selects the Match tab and fetches the rank list, then the top-rank list, into
 * fields that the Rank and HigherRank pages render. Activation registers MatchingManager callbacks
 * and connects. Deactivation remembers the current tab, switches to Boundary, hides reward list
 * popups, stops the countdown and disconnects. Starting a match passes supporter, inventory and
 * ticket checks, buys a ticket if needed, and a successful room reply logs into the multiplayer
 * manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;
using ContentHelper;

namespace Pelteto
{
	public class DialogPVP : DialogBase
	{
		/// <summary>
		/// Tab identifiers whose int values index guiBaseLinker.tabs. Boundary serves as the "no
		/// page" value: pageType starts there, closing resets to it, and updateContents has no case
		/// for it, so nothing page-specific is drawn.
		/// </summary>
		public enum PvPTabType // see DialogPVP.changeTab
		{
			Match,
			Rank,
			HigherRank,
			Boundary	// inner X, for setup.
		}

		/// <summary>
		/// Its tabs array is indexed by PvPTabType values; initTabPages turns on only the entry
		/// whose index equals pageType.
		/// </summary>
		[SerializeField]
		GUIPvPBase		guiBaseLinker;

		[SerializeField]
		GUIPvPMatchPage	guiLinkMatch;
		[SerializeField]
		GUIPvPRankPage	guiLinkRank;
		[SerializeField]
		GUIHigherRankPage guiLinkHigher;

		/// <summary>
		/// rewardListPrefab is used when the PvP limited-contents version reaches
		/// PropertyTable.limitContentPvPNewVersion; rewardListPrefab_old is used below it.
		/// </summary>
		[SerializeField]
		string			rewardListPrefab;
		[SerializeField]
		string			rewardListPrefab_old;
		[SerializeField]
		string			rewardPopupPrefab;
		[SerializeField]
		string			leaguePopupPrefab;

		/// <summary>
		/// Each object's active state follows PropertyTable.enablePetContent, applied once in
		/// Awake.
		/// </summary>
		[SerializeField]
		GameObject[]	enablePetContent;
		/// <summary>
		/// Shown when either equipped pet has an activePoint of 3 or less; see
		/// updatePetCautionAPFlag.
		/// </summary>
		[SerializeField]
		GameObject		petCautionAP;

		// for UI.
		PvPTabType		pageType = PvPTabType.Boundary;
		/// <summary>
		/// Tab that was showing when the dialog was deactivated, so reactivation can restore it;
		/// Boundary means there is nothing to restore.
		/// </summary>
		PvPTabType		deactivatePageType = PvPTabType.Boundary;

		// for timer
		Coroutine		_ticketCoroutine;

		// from DB
		List<PvPRank>	_rankingList = new List<PvPRank>();
		/// <summary>
		/// Filled by ackPvPRank and accPvPTopRankList; each is replaced only when the reply carries
		/// a non-null list, otherwise the previous contents stay.
		/// </summary>
		List<PvPRank>	_higherRankingList = new List<PvPRank>();

		// for reward list
		PvPRewardListPopup	rewardListPopup;
		/// <summary>
		/// Both popups are created lazily by gevShowRewardList and afterwards reused by toggling
		/// their GameObject.
		/// </summary>
		PvPRewardListPopup	rewardListPopupOld;
		// for matching progress box
		PvPMatcher			pvpMatcher;
		// for higher rank page
		float				higherDefaultScrollY;
		/// <summary>
		/// Layout values captured in Awake, before any page update moves them, so later updates
		/// start from the original positions instead of stacking offsets.
		/// </summary>
		Vector3				defaultRankLocalPos;

		/// <summary>
		/// Reads both positions before any tab is drawn; updateRankPage and updateHigherRankPage
		/// rely on these untouched baselines.
		/// </summary>
		void Awake()
		{
			higherDefaultScrollY = guiLinkHigher.scrollView.transform.localPosition.y;
			defaultRankLocalPos = guiLinkRank.rankRoot.transform.localPosition;

			if (enablePetContent != null) {
				for (int i = 0; i < enablePetContent.Length; ++i) {
					enablePetContent[i].SetActive(PropertyTable.enablePetContent);
				}
			}
		}

		// DialogBase
		public override void openDialogMenu(bool isOverwritePrevMenu)
		{
			// initTabPages syncs the tab buttons to whatever pageType is, which is Boundary on a
			// fresh open. Online, the Match tab waits until the player's own rank arrives. The
			// `this != null` test uses Unity's overloaded comparison, so a dialog destroyed before
			// the reply skips the callback. The league result popup appears only when no
			// TutorialManager exists or the arena tutorial was played. The offline path never
			// loads the rank lists.
			base.openDialogMenu(isOverwritePrevMenu);

			initTabPages();

			if (MonoSingleton<GameManager>.instance.isOnline) {
				Singleton<Account>.instance.reqMyPvPRank(() => {
					if (this != null) {
						changeTab(PvPTabType.Match);
						if (!MonoSingleton<TutorialManager>.hasInstance() || Singleton<Account>.instance.isPlayedTutorial(TutorialCategory.arena)) {
							tryToShowLeagueResult();
						}
						reqPvPRank();
					}
				}, false);
			}
			else {
				changeTab(PvPTabType.Match);
				if (!MonoSingleton<TutorialManager>.hasInstance() || Singleton<Account>.instance.isPlayedTutorial(TutorialCategory.arena)) {
					tryToShowLeagueResult();
				}
			}
		}

		public override void closeDialogMenu()
		{
			// Resetting both fields means the next open's changeTab(Match) is not skipped by the
			// equality check, and no stale tab is restored on activation.
			pageType = deactivatePageType = PvPTabType.Boundary;

			base.closeDialogMenu();
		}

		public override void onActivateDialogMenu()
		{
			base.onActivateDialogMenu();
			
			init(L10n.getText("txt_ui_pvp"), gameObject);

			// onDeactivateDialogMenu left pageType at Boundary, so changing to the saved tab
			// always passes changeTab's equality check and redraws.
			if (deactivatePageType != PvPTabType.Boundary) {
				changeTab(deactivatePageType);
				deactivatePageType = PvPTabType.Boundary;
			}
			if (!Singleton<Account>.instance.isPlayedTutorial(TutorialCategory.arena)) {
				openHelpPage(TutorialCategory.arena, 0);
			}

			// connect server.
			connect();

			// Recomputed on every activation because pet active points can change while other
			// menus are open.
			updatePetCautionAPFlag();
		}

		public override void onDeactivateDialogMenu()
		{
			base.onDeactivateDialogMenu();

			// Must be saved before changeTab(Boundary) overwrites pageType.
			deactivatePageType = pageType;

			// Boundary matches no case in updateContents, so only uiUpdate and the tab states
			// refresh.
			changeTab(PvPTabType.Boundary);

			if (null != rewardListPopup) rewardListPopup.gameObject.SetActive(false);
			if (null != rewardListPopupOld) rewardListPopupOld.gameObject.SetActive(false);

			if (_ticketCoroutine != null) {
				StopCoroutine(_ticketCoroutine);
				_ticketCoroutine = null;
			}

			disconnect();
		}

		public override void revertPartyInfo()
		{
			base.revertPartyInfo();
			// Index 0 of dlgSupporters is always bound to the main slot and index 1 to the sub
			// slot, the same as updateMatchPage.
			updateSupporter(guiLinkMatch.dlgSupporters[0], NormalPartySlot.Main, Singleton<Account>.instance.mainSupporter);
			updateSupporter(guiLinkMatch.dlgSupporters[1], NormalPartySlot.Sub, Singleton<Account>.instance.subSupporter);
		}

		/// <summary>
		/// Redraws whichever DialogPVP is in the scene. With isRewardApplied true it redraws right
		/// away; otherwise it first refetches the player's rank from the server. Without a dialog
		/// present it does nothing.
		/// </summary>
		public static void refresh(bool isRewardApplied)
		{
			DialogPVP pvpDialog = FindObjectOfType<DialogPVP>();
			if (pvpDialog == null) { return; }
			
			if (isRewardApplied) {
				pvpDialog.updateContents();
				return;
			}

			Singleton<Account>.instance.reqMyPvPRank(() => {
				pvpDialog.updateContents();
			});
		}

		private void initTabPages()
		{
			// Example: with pageType Rank (1) only tabs[1] is set active; with Boundary (3) no tab
			// is on unless the array has a fourth entry.
			for (int eachType = 0; eachType < guiBaseLinker.tabs.Length; ++eachType) {
				guiBaseLinker.tabs[eachType].Set((eachType == (int)pageType), true);
			}
		}

		private void changeTab(PvPTabType target)
		{
			// Selecting the tab that is already shown does not redraw it.
			if (pageType == target) {
				return;
			}
			pageType = target;

			updateContents();
		}

		/// <summary>
		/// The tab states are re-synced here because changeTab changes pageType without touching
		/// the buttons.
		/// </summary>
		private void updateContents()
		{
			uiUpdate();
			initTabPages();

			switch (pageType) {
				case PvPTabType.Match: updateMatchPage(); break;
				case PvPTabType.Rank: updateRankPage(); break;
				case PvPTabType.HigherRank: updateHigherRankPage(); break;
			}
		}

		/// <summary>
		/// Redraws the auto-skill price and toggle, both supporter slots and the player info, then
		/// restarts the ticket countdown.
		/// </summary>
		private void updateMatchPage()
		{
			// const
			uint autoSkillCost = PropertyTable.autoSkillCost;
			guiLinkMatch.priceAutoSkill.text = autoSkillCost.ToString();

			// setup autoskill toggle
			bool userSetting = isUseAutoSkill(AutoValueType.PvP);
			bool enoughGold = this.enoughGold(autoSkillCost);
			// The toggle is on only when the saved PvP auto-skill setting is on and the gold
			// covers autoSkillCost; a saved "on" with too little gold shows off.
			bool IsOnOfAutoSkill = userSetting && enoughGold;
			guiLinkMatch.autoSkillToggle.Set(IsOnOfAutoSkill);

			updateSupporter(guiLinkMatch.dlgSupporters[0], NormalPartySlot.Main, Singleton<Account>.instance.mainSupporter);
			updateSupporter(guiLinkMatch.dlgSupporters[1], NormalPartySlot.Sub, Singleton<Account>.instance.subSupporter);

			// my info
			guiLinkMatch.guiMyInfo.updateContents();

			startUpdatParticipationCount();
		}

		/// <summary>
		/// Stops any running countdown first, so two coroutines never write the same joinCount
		/// label.
		/// </summary>
		void startUpdatParticipationCount()
		{
			// 타이머 코루틴 재시작
			if (_ticketCoroutine != null) {
				StopCoroutine(_ticketCoroutine);
				_ticketCoroutine = null;
			}
			_ticketCoroutine = StartCoroutine(updateParticipationCount());
		}

		/// <summary>
		/// Reads the ticket count once. At exactly 5 it prints "5/5" and ends. Otherwise it loops
		/// each second on Account's remaining refill time. When that time runs out it advances
		/// ticketUpdateTimeUTC to server time and adds one ticket locally, ending once the count
		/// reaches 5. Example: 3 tickets with 4 min 7 s left prints "3/5 (04:07)".
		/// </summary>
		private IEnumerator updateParticipationCount()
		{
			var myRankInfo = Singleton<Account>.instance.pvpRankInfo;
			var joinCount = guiLinkMatch.guiMyInfo.joinCount;
			int ticketCount = myRankInfo.ticket;
			if (ticketCount == 5) {
				joinCount.text = string.Format("{0}/{1}", ticketCount, 5);
				// Clearing the field lets startUpdatParticipationCount know nothing is running.
				_ticketCoroutine = null;
				yield break;
			}

			var waitQuaterSec = new WaitForSeconds(1f);
			while (true) {
				TimeSpan ts = Singleton<Account>.instance.getRestTimeTicketUpdate();
				// The MinValue test keeps a ticket from being added while no refill time has been
				// recorded.
				if (ts.TotalMilliseconds <= 0 && myRankInfo.ticketUpdateTimeUTC != DateTime.MinValue) {
					// 충전 될 시간이 됐으나, pvpRankInfo.ticketUpdateTime 값이 갱신이 안된 경우 상정.
					// 이시간이 5분 간격으로 온다는 믿음의 확인 목적으로, 갱신될 때 클라 시간과 소스코드를 확인 해 볼 포인트.
					myRankInfo.ticketUpdateTimeUTC = TimeManager.serverTimeUTC;
					myRankInfo.setTicket(myRankInfo.ticket + 1);
					ticketCount = myRankInfo.ticket;
					if (5 <= ticketCount) {
						joinCount.text = string.Format("{0}/{1}", ticketCount, 5);
						_ticketCoroutine = null;
						yield break;
					}
				}

				joinCount.text = string.Format("{0}/{1} ({2:D2}:{3:D2})", ticketCount, 5, ts.Minutes, ts.Seconds);

				yield return waitQuaterSec;
			}
		}

		/// <summary>
		/// A null supporter hides its slot. Otherwise the slot is shown, registered to the party
		/// slot with the supporter's data code, and redrawn.
		/// </summary>
		private void updateSupporter(DialogMainSupporter dlgSupporter, NormalPartySlot slot, Supporter supporterData)
		{
			if (supporterData == null)
			{
				dlgSupporter.gameObject.SetActive(false);
				return;
			}
			else
				dlgSupporter.gameObject.SetActive(true);
			dlgSupporter.regist(slot, supporterData.dataCode);
			dlgSupporter.update(supporterData, true);
		}

		// called by updatecontents
		private void updateRankListItems(List<PvPRank> rankList, GridController gridCtrl, UIScrollView scrollView, bool isHigher)
		{
			// Rebuilds the grid from scratch in list order; items without a DialogPVPItem
			// component are added but get no data. After repositioning, the scroll is reset and
			// then, if a SaveScrollAmount component exists, its saved amount is reapplied on top
			// of the reset.
			uint prevScore = 0;
			PvPRank pvpRank = null;
			gridCtrl.removeAllItem();
			for (int i = 0; i < rankList.Count; ++i) {
				pvpRank = rankList[i];
				GameObject go = gridCtrl.addItem(false);
				DialogPVPItem pvpItem = go.GetComponent<DialogPVPItem>();
				if (null != pvpItem) {
					if (prevScore != pvpRank.score) {
						prevScore = pvpRank.score;
					}
					pvpItem.setData(pvpRank, isHigher);
				}
			}

			gridCtrl.reposition();
			scrollView.ResetPosition();
			
			SaveScrollAmount saveScroll = scrollView.GetComponent<SaveScrollAmount>();
			if (null != saveScroll) {
				saveScroll.applySavedScrollAmount(true);
			}
		}

		private void updateRankPage()
		{
			// setup my rank info
			PvPMyInfo rankInfo = Singleton<Account>.instance.pvpRankInfo;

			// Below the new PvP version, the league-movement block is hidden and the rank block is
			// moved by rankRootOffset from its Awake baseline, so repeated calls do not drift.
			if (PropertyTable.limitContentPvPNewVersion > MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP)) {
				guiLinkRank.rankRoot.transform.localPosition = defaultRankLocalPos + guiLinkRank.rankRootOffset;
				guiLinkRank.leagueUpRoot.SetActive(false);
			}
			else {
				guiLinkRank.leagueUpRoot.SetActive(true);
				string spriteName = "Stay";
				string updateTxtKey = "txt_ui_pvp_league_remaining";

				PvPGrades currentGrade = (PvPGrades)rankInfo.league;
		
				// Rank 0 shows Down for every league except Bronze, which stays. Otherwise
				// GrandMaster goes Down above half the total, Bronze goes Up at or within half,
				// and other leagues go Up within the top 30% and Down past 70%. Example with total
				// 10 in a middle league: rank 3 ≤ floor(3) is Up, rank 8 > floor(7) is Down, rank
				// 5 stays.
				if (rankInfo.rank == 0) {
					if (currentGrade != PvPGrades.Bronze) {
						spriteName = "Down";
						updateTxtKey = "txt_ui_pvp_league_down";
					}
				}
				else {
					if (currentGrade == PvPGrades.GrandMaster) {
						// 그랜드마스터(최상위)일 경우.
						if ((int)rankInfo.rank > Mathf.FloorToInt(rankInfo.total * 0.5f)) { // 다운
							spriteName = "Down";
							updateTxtKey = "txt_ui_pvp_league_down";
						}
					}
					else if (currentGrade == PvPGrades.Bronze) {
						// 브론즈(최하위)일 경우.
						if ((int)rankInfo.rank <= Mathf.FloorToInt(rankInfo.total * 0.5f)) { // 업
							spriteName = "Up";
							updateTxtKey = "txt_ui_pvp_league_up";
						}
					}
					else if ((int)rankInfo.rank <= Mathf.FloorToInt(rankInfo.total * 0.3f)) { // 업
						spriteName = "Up";
						updateTxtKey = "txt_ui_pvp_league_up";
					}
					else if ((int)rankInfo.rank > Mathf.FloorToInt(rankInfo.total * 0.7f)) { // 다운
						spriteName = "Down";
						updateTxtKey = "txt_ui_pvp_league_down";
					}
				}
				guiLinkRank.leagueUpIcon.spriteName = spriteName;
				guiLinkRank.leagueUpLabel.text = L10n.getText(updateTxtKey);
			}

			// A score of 0 shows "-" instead of the rank number, whatever the rank value is.
			guiLinkRank.rankLabel.text = string.Format(L10n.getText("txt_ui_pvp_rank_ordinal"), rankInfo.score == 0 ? "-" : rankInfo.rank.ToString());

			int currValue = (int)rankInfo.league;
			guiLinkRank.leagueLabel.text = PvP.getGradeName(currValue);
			guiLinkRank.leagueIcon.spriteName = PvP.getGradeSpriteName(currValue);
			guiLinkRank.leagueStadiumLabel.text = string.Format("{0} : {1}", L10n.getText("txt_ui_stadium"), rankInfo.room);

			updateRankListItems(_rankingList, guiLinkRank.gridRankList, guiLinkRank.scrollView, false);
		}

		private void updateHigherRankPage()
		{
			// 상위 랭크 스크롤뷰는 세로 크기 차이가 나서 원점이 다름. 강제로 같게 만들어 줌.
			Vector3 scrollViewLocalPos = guiLinkHigher.scrollView.transform.localPosition;
			scrollViewLocalPos.y = higherDefaultScrollY;
			guiLinkHigher.scrollView.transform.localPosition = scrollViewLocalPos;

			UIPanel scrollViewPanel = guiLinkHigher.scrollView.GetComponent<UIPanel>();
			Vector2 scrollViewPanelClipOffset = scrollViewPanel.clipOffset;
			// The clip offset is set to the opposite of the forced y position, so the panel shows
			// the same region as an unscrolled view.
			scrollViewPanelClipOffset.y = -higherDefaultScrollY;
			scrollViewPanel.clipOffset = scrollViewPanelClipOffset;

			updateRankListItems(_higherRankingList, guiLinkHigher.gridRankList, guiLinkHigher.scrollView, true);
		}

		/// <summary>
		/// Parents the loaded GUI under this dialog with zero local position and unit scale, so
		/// popups appear centered on it.
		/// </summary>
		private GameObject addPrefab(string prefabName)
		{
			GameObject go = MonoSingleton<ResourceManager>.instance.loadGui(prefabName);
			go.transform.parent = transform;
			go.transform.localPosition = Vector.zero3;
			go.transform.localScale = Vector.one3;
			return go;
		}

		/// <summary>
		/// League-reward overload; it shares the popup prefab with the rank-reward overload below.
		/// </summary>
		private void showRewardPopup(PvPReward result)
		{
			GameObject go = addPrefab(rewardPopupPrefab);
			PvPRewardPopup popup = go.GetComponent<PvPRewardPopup>();
			popup.setData(result);
		}

		private void showRewardPopup(PvPRankReward result)
		{
			GameObject go = addPrefab(rewardPopupPrefab);
			PvPRewardPopup popup = go.GetComponent<PvPRewardPopup>();
			popup.setData(result);
		}

		/// <summary>
		/// Stores the next Monday at midnight as the day to show the league result. The first call
		/// only stores the date and shows nothing. Later calls show the popup once the stored day
		/// has passed and PvP reports a league change, then move the date to the following Monday.
		/// </summary>
		private void tryToShowLeagueResult()
		{
			DateTime serverTime = TimeManager.serverTime;
			// DayOfWeek counts Sunday as 0, so (day + 6) % 7 is the number of days since Monday:
			// Sunday steps back 6 days, Wednesday 2, Monday 0.
			DateTime thisMonday = serverTime.AddDays(-(((int)serverTime.DayOfWeek + 6) % 7));
			thisMonday = new DateTime(thisMonday.Year, thisMonday.Month, thisMonday.Day, 0, 0, 0);
			DateTime nextMonday = thisMonday.AddDays(7);

			string showDayString = Settings.getPvPLeagueResultShowDay();
			if (string.IsNullOrEmpty(showDayString)) {
				Settings.setPvPLeagueResultShowDay(DateTimeUtil.toString(nextMonday));
				return;
			}

			DateTime showDayDateTime = DateTimeUtil.toDateTime(showDayString);
			TimeSpan remainTime = showDayDateTime - serverTime;
			if (0 < remainTime.TotalSeconds) { // show day is not passed.
				return;
			}

			if (PvP.shouldShowChangedLeaguePopup()) {
				showLeagueResultPopup();
				Settings.setPvPLeagueResultShowDay(DateTimeUtil.toString(nextMonday));
			}
		}

		private void showLeagueResultPopup()
		{
			GameObject go = addPrefab(leaguePopupPrefab);
			PvPLeagueGradePopup popup = go.GetComponent<PvPLeagueGradePopup>();
			popup.updateContents();
		}

		/// <summary>
		/// Turning it on creates a new matcher on the UI root and wires its cancel and timeout
		/// events to the cancel requests. Turning it off closes the matcher if one exists. Both
		/// directions also switch the GameManager back-button matching mode.
		/// </summary>
		void showMatchingProgressBox(bool on)
		{
			if (on) {
				UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
				pvpMatcher = PvPMatcher.show(root);

				PvPMyInfo info = Singleton<Account>.instance.pvpRankInfo;
				float timeout = 0.0f;
				PvPGrades currGrade = (PvPGrades)info.league;
				// Bronze and Silver wait 20 seconds and every other grade 60; with the added 5, a
				// non-Bronze, non-Silver player waits 65 seconds.
				if (currGrade == PvPGrades.Bronze || currGrade == PvPGrades.Silver) {
					timeout = 20.0f;
				}
				else {
					timeout = 60.0f;
				}

				pvpMatcher.timeout = timeout + 5.0f; // 소켓 타임아웃 default 10 + 연출 타임아웃 timeout.
				pvpMatcher.eventCancelClicked += reqCancelMatch;
				pvpMatcher.eventTimeOut += reqTimeOutCancelMatch;

				// ON PvP MATCHING UI setting in GameManager.
				setGameManagerPvPMatchingUI(true);
			}
			else {
				if (null != pvpMatcher) {
					pvpMatcher.close();
					pvpMatcher = null;
				}
				
				// OFF PvP MATCHING UI setting in GameManager.
				setGameManagerPvPMatchingUI(false);
			}
		}
		
		void setGameManagerPvPMatchingUI(bool on)
		{
			// Both GameManager and its backButtonManager may be absent, and then the mode change
			// is skipped.
			if (MonoSingleton<GameManager>.hasInstance()
			    && null != MonoSingleton<GameManager>.instance.backButtonManager) {
				MonoSingleton<GameManager>.instance.backButtonManager.setPVPMatchingUI(on);
			}
		}

		// server comm
		void connect() {
			// The handlers are static on MatchingManager; they are assigned before connecting so
			// any reply already lands in this dialog.
			MatchingManager.onError = ackError;
			MatchingManager.onRoomInfo = ackPvPMatch;
			MatchingManager.onMatchTimedOver = ackTimerOver;

			MonoSingleton<MatchingManager>.instance.connect();
		}
		
		void disconnect() {
			// Handlers are cleared before disconnecting, so no late callback reaches this dialog.
			MatchingManager.resetEventHandlers();
			MonoSingleton<MatchingManager>.instance.disconnect();
		}

		void updatePetCautionAPFlag()
		{
			bool cautionFlag = false;
			if (Singleton<Account>.instance.mainPet != null) {
				// The flags are ORed: main pet at 5 and sub pet at 2 shows the caution. A missing
				// pet adds nothing, and with no pets it stays hidden.
				cautionFlag |= Singleton<Account>.instance.mainPet.activePoint <= 3;
			}
			if (Singleton<Account>.instance.subPet != null) {
				cautionFlag |= Singleton<Account>.instance.subPet.activePoint <= 3;
			}
			this.petCautionAP.SetActive(cautionFlag);
		}

		private void reqPvPRank()
		{
			Account a = Singleton<Account>.instance;
			// The first step of a chain: ackPvPRank stores the rank list and then requests the
			// top-rank list.
			MonoSingleton<SessionManager>.instance.getPvPRank(a.id, a.activeAvatar.id, ackPvPRank);
		}

		/// <summary>
		/// Copies the rank from any entry whose accountId matches this account into
		/// Account.pvpRankInfo; when several match, the last one wins.
		/// </summary>
		void checkAndRefreshMyRank(List<PvPRank> list)
		{
			var account = Singleton<Account>.instance;
			ulong _myAccountId = (ulong)account.id;
			for (int i = 0; i < list.Count; ++i) {
				var rank = list[i];
				if (rank.accountId == _myAccountId && (long)account.pvpRankInfo.rank != rank.rank) {
					Singleton<Account>.instance.pvpRankInfo.rank = (ulong)rank.rank;
				}
			}
		}

		private void ackPvPRank(RequestResultCode requestResultCode, PvPTopRanking result, Action retryCallback)
		{
			// On failure the retry callback goes to SessionManager's error handling and the
			// top-rank request is not made.
			if (SessionManager.isOK(requestResultCode)) {
				if (result != null && result.list != null) {
					_rankingList = result.list;
				}
				checkAndRefreshMyRank(_rankingList);
				reqPvPTopRankList();
			}
			else {
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		}

		private void reqPvPTopRankList()
		{
			Account a = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.getPvPTopRank(a.id, a.activeAvatar.id, accPvPTopRankList);
		}

		private void accPvPTopRankList(RequestResultCode requestResultCode, PvPTopRanking result, Action retryCallback)
		{
			// Only stores the list; the HigherRank page shows it the next time updateContents
			// draws that tab.
			if (SessionManager.isOK(requestResultCode)) {
				if (result != null && result.list != null) {
					_higherRankingList = result.list;
				}
			}
			else {
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		}

		private void reqGetPvPReward()
		{
			// At or above the new PvP version the ranking reward is requested, below it the league
			// reward; each reply has its own handler.
			if (PropertyTable.limitContentPvPNewVersion <= MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP)) {
				MonoSingleton<SessionManager>.instance.getPvPRankingReward(Singleton<Account>.instance.id, Singleton<Account>.instance.activeAvatar.id, ackGetPvPRankReward);
			} else {
				MonoSingleton<SessionManager>.instance.getPvPLeagueReward(Singleton<Account>.instance.id, Singleton<Account>.instance.activeAvatar.id, ackGetPvPReward);
			}
		}

		private void ackGetPvPReward(RequestResultCode requestResultCode, PvPReward result, Action retryCallback)
		{
			// Credits cash, sub-cash and gold from the reply, clears hasReward, redraws the player
			// info and restarts the countdown before showing the popup.
			if (SessionManager.isOK(requestResultCode)) {
				MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.Cash, result.cash);
				MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.SubCash, result.subCash);
				MonoSingleton<ContentManager>.instance.pushGameConfig(ConsumableItemType.Value.Gold, result.gold);
				

				Account account = Singleton<Account>.instance;
				account.pvpRankInfo.hasReward = 0;

				guiLinkMatch.guiMyInfo.updateContents();
				startUpdatParticipationCount();

				showRewardPopup(result);
			}
			else {
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		}

		private void ackGetPvPRankReward(RequestResultCode requestResultCode, PvPRankReward result, Action retryCallback)
		{
			// The rank-reward reply credits no currencies here; it only clears hasReward,
			// refreshes and shows the popup.
			if (SessionManager.isOK(requestResultCode)) {
				Account account = Singleton<Account>.instance;
				account.pvpRankInfo.hasReward = 0;

				guiLinkMatch.guiMyInfo.updateContents();
				startUpdatParticipationCount();

				showRewardPopup(result);
			}
			else {
				MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
			}
		}

		private void reqPvPTicketBuy(bool payCash, Action callback = null)
		{
			Account account = Singleton<Account>.instance;
			MonoSingleton<SessionManager>.instance.requestPvPTicketBuy(account.id, account.activeAvatar.id, payCash,
				(requestResultCode, result, retryCallback) =>
				{
					// On success the fee is deducted locally: Cash at pvpCashCost when payCash is
					// true, otherwise SubCash at pvpSubCashCost. Then one ticket is added, the
					// countdown restarts and the optional callback runs.
					if (SessionManager.isOK(requestResultCode)) {
						ConsumableItemType.Value feeThing = ConsumableItemType.Value.SubCash;
						uint fee = PropertyTable.pvpSubCashCost;
						if (payCash) {
							feeThing = ConsumableItemType.Value.Cash;
							fee = PropertyTable.pvpCashCost;
						}
						MonoSingleton<ContentManager>.instance.pushGameConfigToUse(feeThing, fee);
						account.pvpRankInfo.setTicket(account.pvpRankInfo.ticket + 1);
						startUpdatParticipationCount();
						if (callback != null)
							callback();
					}
					else {
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}
				});
		}

		private void reqPvPMatch_v1()
		{
			// The progress box is shown before the pet warning popup, and the match request is
			// sent only from that popup's callback. A false return from requestPvPStartMatch goes
			// to errorWebSocket, which closes the box and reconnects.
			showMatchingProgressBox(true);
			bool isAutoSkill = guiLinkMatch.autoSkillToggle.value;
			// The party number is fixed at 1.
			sbyte petPartyNo = 1;

			setAutoSkill(AutoValueType.PvP, isAutoSkill);
			MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.setAutoSkill(isAutoSkill);
			// pvp는 D13 각성 실패 펫 사망 관련 의견 없음 -> 사망할 수 있는 컨텐츠이므로 미적용
			// auto set up petdata is no use for pvp. so let use current 'on the battle' pet data.

			Account account = Singleton<Account>.instance;
			SupporterManager supporterManager = Singleton<SupporterManager>.instance;
			
			MonoSingleton<ContentManager>.instance.petActivePointWarningPopup(false, delegate() {
				if (!MonoSingleton<MatchingManager>.instance.requestPvPStartMatch(account.id, account.activeAvatar.id, (int)supporterManager.selectedNormalPartyType, isAutoSkill, petPartyNo)) {
					errorWebSocket();
				}
			});
		}

		private void reqCancelMatch()
		{
			Account account = Singleton<Account>.instance;
			// The progress box closes whatever the send result is; a failed send also reconnects
			// through errorWebSocket.
			if (!MonoSingleton<MatchingManager>.instance.requestPvPCancelMatch(account.id, account.activeAvatar.id)) {
				errorWebSocket();
			}
			
			showMatchingProgressBox(false);
		}

		private void reqTimeOutCancelMatch()
		{
			// Same as a manual cancel, followed by a timeout message.
			reqCancelMatch();
			string text = L10n.getText("txt_msg_pvp_canceled_matching_by_time_out");
			MonoSingleton<CommonMessageBox>.instance.showOk(text, null);
		}

		private void ackError(ErrorResult error)
		{
			// A null error shows the generic internal-error message instead of a coded one.
			if (error != null) {
				MatchingManager.showMatchingErrorMessage(error.asErrorDataCode);
			}
			else {
				string text = L10n.getText("txt_msg_pvp_error_internal");
				MonoSingleton<CommonMessageBox>.instance.showOk(text, null);
			}
		}

		private void ackPvPMatch(MultiPlayRoomInfo result)
		{
			// The progress box closes before the result is checked, so it goes away on failure as
			// well.
			showMatchingProgressBox(false);

			// check error.
			if (result.isFailed) {
				MatchingManager.showMatchingErrorMessage(result.asErrorDataCode);
				return;
			}

			// setup in-game pets
			if (result.pets != null) {
				List<PetInfo> _inGamePets = new List<PetInfo>();

				for (int i = 0, count = result.pets.Count; i < count; ++i) {
						PetInfo info = new PetInfo(result.pets[i]);

						// filter
						if (info.petId == 0) continue;
						if (info.slot == -1) continue;

						_inGamePets.Add(info);
				}

				// update
				Singleton<Account>.instance.setInGamePet(_inGamePets);
			}
			// ack한 pet 정보는 게임중 적용 되어야 하므로 시작할 때마다 바꿔준다.

			MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.login(result.address, result.port, result.roomId, result.secret, StageType.Value.MultiPlayDual, DataCode.Value.Invalid);
			// Runs after the login call for every successful match reply.
			MonoSingleton<NotificationService>.instance.scheduleLocalNotification(NotificationType.PvPTicket);
		}

		/// <summary>
		/// Needs a DialogMenuManager and an online game; a failed lookup is only logged and offers
		/// no retry.
		/// </summary>
		void reqRankUserInfo(AvatarId avatarId)
		{
			if (!MonoSingleton<DialogMenuManager>.hasInstance()) {
				return;
			}

			if (!MonoSingleton<GameManager>.instance.isOnline) {
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_offline_available_feature"));
				return;
			}

			MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId(avatarId, (requestResultCode, userInfo, retryCallback) => {
				if (SessionManager.isOK(requestResultCode)) {
					MonoSingleton<DialogMenuManager>.instance.openUserInfo(userInfo);
				}
				else {
					MonoSingleton<SessionManager>.instance.logErrorMessage(requestResultCode);
				}
			});
		}


		void ackTimerOver()
		{
			// Closes only the progress box; the connection and handlers stay in place.
			showMatchingProgressBox(false);
		}

		void errorWebSocket()
		{
			showMatchingProgressBox(false);
			// Reconnecting also re-registers the matching handlers.
			connect();
		}

		void tryReceiveReward()
		{
			// Offline, the reward request is skipped with no message.
			if (MonoSingleton<GameManager>.instance.isOnline) {
				reqGetPvPReward();	
			}
		}

		/// <summary>
		/// Handlers for the three tab buttons; each redraws only when the tab actually changes.
		/// </summary>
		public void gevTabMatch()
		{
			changeTab(PvPTabType.Match);
		}

		public void gevTabRank()
		{
			changeTab(PvPTabType.Rank);
		}

		public void gevTabHigherRank()
		{
			changeTab(PvPTabType.HigherRank);
		}

		public void gevManageSupporters()
		{
			if (!MonoSingleton<DialogMenuManager>.hasInstance()) {
				return;
			}

			// Disconnects before opening the supporter menu; connect runs again in
			// onActivateDialogMenu.
			disconnect();
			MonoSingleton<DialogMenuManager>.instance.openSupporter(Singleton<SupporterManager>.instance.selectedNormalPartyType);
		}

		public void gevShowRewardList()
		{
			// Uses the same version test as reqGetPvPReward. At the new version any old-style
			// popup is destroyed; either popup is created on first use and reactivated afterwards.
			bool isOverOne = (PropertyTable.limitContentPvPNewVersion <= MonoSingleton<GameManager>.instance.getLimitedContentsVersion(LimitedContentsType.PvP));
			
			if (isOverOne && null != rewardListPopupOld) {
				Destroy(rewardListPopupOld);
				rewardListPopupOld = null;
			}

			if (isOverOne) {
				if (null == rewardListPopup) {
					GameObject go = addPrefab(rewardListPrefab);
					rewardListPopup = go.GetComponent<PvPRewardListPopup>();
				} else {
					rewardListPopup.gameObject.SetActive(true);
				}
			} else {
				if (null == rewardListPopupOld) {
					GameObject go = addPrefab(rewardListPrefab_old);
					rewardListPopupOld = go.GetComponent<PvPRewardListPopup>();
				} else {
					rewardListPopupOld.gameObject.SetActive(true);
				}
			}
		}

		public void gevReceiveReward()
		{
			// The reward request runs only from the max-amount check's callback.
			Singleton<Account>.instance.checkMaxAmountAllProperties(delegate() {
				tryReceiveReward();
			});
		}

		public void gevAutoSkill()
		{
			// if enoughGold -> not need popup
			if (guiLinkMatch.autoSkillToggle.value) {
				if (!enoughGold(PropertyTable.autoSkillCost)) {
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), delegate(MessageBoxAction value) {
						guiLinkMatch.autoSkillToggle.Set(false);
					});
				}
			}
		}

		void tryToRequestPvPMatch()
		{
			// With tickets left the match starts at once. Otherwise a pay box offers SubCash (type
			// 1) or Cash (type 2), and a successful purchase starts the match through the buy
			// callback. Cancel does nothing.
			if (Singleton<Account>.instance.pvpRankInfo.ticket > 0) {
				reqPvPMatch_v1();
			}
			else {
				MonoSingleton<CommonPayBox>.instance.multiplePurchaseTextOnly(
					PaymentMethod.SubCash, PropertyTable.pvpSubCashCost,
					PaymentMethod.Cash, PropertyTable.pvpCashCost,
					L10n.getText("txt_ui_purchase_pvp_fee"),
					L10n.getText("txt_msg_not_enough_pvp_fee"),
					delegate(PaymentMessageBoxAction clickedType)
					{
						if (clickedType == PaymentMessageBoxAction.UsePaymentType1 ||
						    clickedType == PaymentMessageBoxAction.UsePaymentType2) {
							bool payCash = (clickedType == PaymentMessageBoxAction.UsePaymentType2);
							reqPvPTicketBuy(payCash, reqPvPMatch_v1);
						}
						else {
							// cancel
						}
					});
			}
		}

		public void gevPlayMatch()
		{
			// With either supporter missing the player must confirm first. Both paths then pass
			// the full-inventory check before trying to match.
			if (Singleton<Account>.instance.mainSupporter == null ||
				Singleton<Account>.instance.subSupporter == null) {
				MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_some_supporter_not_set"), delegate(MessageBoxAction actionType) {
					if (MessageBoxAction.Yes == actionType) {
						MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryToRequestPvPMatch);
					}
				});
			}
			else {
				MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryToRequestPvPMatch);
			}
		}

		public void gevCancelMatch()
		{
			// The manual cancel button; unlike the timeout path it shows no message.
			reqCancelMatch();
		}
		
		public void gevAutoSkillSetting()
		{
			MonoSingleton<AutoSkillSettingController>.instance.openAutoSkillSetting(transform);
		}

		public void gevPetManagement()
		{
			MonoSingleton<DialogMenuManager>.instance.openPetManagement();
		}
		
		public void gevHelpTutorial_PvP()
		{
			openHelpPage(TutorialCategory.arena, 0);
		}
	}
}
