/*
 * Edits the total war parties. The player drags supporters into team views that sit in a scroll
 * view and are centered one at a time, and can auto-fill the selected party. open wires the
 * supporter list and the centering callback, stores the requested party, then builds every team
 * view and centers on that party. onCenter keeps _partyType, the manager's selected party and the
 * toggles, arrows and team label in step. gevAutoSet sorts the free supporters by role into three
 * queues and fills five slots from them. Leftover drag items are cleared when the dialog is
 * deactivated, when the app resumes and when more than one touch is down.
 */
using System.Collections.Generic;
using UnityEngine;
using static Pelteto.DataCode;




namespace Pelteto
{
	public class DialogTotalWarEditParty : DialogBase
	{
        [SerializeField]
        private UIDragDropRoot _dragDropRoot;
        [SerializeField]
        private UICenterOnChild _currentUICenter;
        [SerializeField]
        private GameObject _rightArrow;
        [SerializeField]
        private GameObject _leftArrow;
        [SerializeField]
        private UIToggle[] _toggles;
        [SerializeField]
        private TeamInfoView[] _totalWarTeams;
        [SerializeField]
        private UILabel _teamNameLabel;
        [SerializeField]
        private SupporterController _supporterController;
        [SerializeField]
        private UIPanel _scrollViewPanel;

        private SupporterManager _supporterManager;
        /// <summary>
        /// Holds the selected party. It is set by open, onCenter and updateByCategory, and every
        /// view or toggle index is computed as its offset from TotalWarParty1.
        /// </summary>
        private PartyType _partyType = PartyType.TotalWarBoundary;

        /// <summary>
        /// These queues are filled only by classifySupporters, with data codes in sorted order, and
        /// drained by getTanker/getDealer/getHealer. Because each code is dequeued at most once,
        /// one auto-set never places the same supporter twice.
        /// </summary>
        private Queue<Value> _healerQueue = new Queue<Value>();
        private Queue<Value> _tankerQueue = new Queue<Value>();
        private Queue<Value> _dealerQueue = new Queue<Value>();
        
        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            // Drag and drop is enabled only while the dialog is active and is disabled again in
            // onDeactivateDialogMenu.
            _dragDropRoot.enabled = true;

            init(L10n.getText("txt_ui_totalwar_editteam_title"), gameObject);
            _supporterManager = Singleton<SupporterManager>.instance;

            uiUpdate();
        }
        
        public override void backFromOtherDialogMenu()
        {
            base.backFromOtherDialogMenu();

            // The supporter list is rebuilt only when the account reports a new supporter. The
            // party UI and the team views are refreshed on every return.
            if (Singleton<Account>.instance.hasNewSupporter())
            {
                _supporterController.setSupporterList(PartyType.TotalWarParty1);
            }

            setCurrentPartyUI();
            refreshTeamInfoView();
        }

        public override void onDeactivateDialogMenu()
        {
            releaseDropItems();
            _dragDropRoot.enabled = false;

            base.onDeactivateDialogMenu();
        }

        /// <summary>
        /// Runs when the app resumes (pauseState false) and drops any drag that was under way when
        /// the app paused.
        /// </summary>
        private void OnApplicationPause(bool pauseState)
        {
            if (pauseState == false) {
                releaseDropItems();
            }
        }

        void Update()
        {
            // A second finger cancels all drags, every frame it stays down.
            if (Input.touchCount > 1) {
                releaseDropItems();
            }
        }

        /// <summary>
        /// _partyType must be assigned before updateTeamInfoView, because setSelectedPartyCenter
        /// indexes _totalWarTeams with it.
        /// </summary>
        public void open(PartyType partyType)
        {
            _supporterController.resetSortType();
            _supporterController.setSupporterList(PartyType.TotalWarParty1);
            _supporterController.openUserInfo = new SupporterController.dSupporterControllerAction(this.openAvatarInfo);

            _currentUICenter.onCenter = onCenter;

            _partyType = partyType;
            
            updateTeamInfoView();
        }

        private void releaseDropItems()
        {
            // Nothing is under the root, so there is nothing to release.
            if (_dragDropRoot.transform.childCount <= 0) {
                return;
            }

            // GetComponentsInChildren skips inactive objects by default, so only active dragged
            // copies are destroyed. The team member items are then returned to their original
            // positions.
            SupporterDragDropItem[] dragDropItems = _dragDropRoot.transform.GetComponentsInChildren<SupporterDragDropItem>();
            List<GameObject> destroyItems = new List<GameObject>();
            for (int i = 0, count = dragDropItems.Length; i < count; i++)
            {
                destroyItems.Add(dragDropItems[i].gameObject);
            }

            for (int i = destroyItems.Count - 1; i >= 0; --i)
            {
                NGUITools.Destroy(destroyItems[i]);
            }

            TeamMemberDragDropItem[] teamDragdropItems = _dragDropRoot.transform.GetComponentsInChildren<TeamMemberDragDropItem>();
            for (int i = 0, count = teamDragdropItems.Length; i < count; i++)
            {
                teamDragdropItems[i].backToOriginPos();
            }
        }

        /// <summary>
        /// Each party from TotalWarParty1 up to TotalWarBoundary maps to a view by its offset. For
        /// example, TotalWarParty2 uses view index 1, so _totalWarTeams needs one entry per party.
        /// With the scale fixed at 1.0, the pressed scale comes out as 1.4.
        /// </summary>
        private void updateTeamInfoView()
        {
            float scale = 1.0f;
            for (PartyType team = PartyType.TotalWarParty1; (int) team < (int) PartyType.TotalWarBoundary; ++team)
            {
                int viewIndex = team - PartyType.TotalWarParty1;

                TeamInfoView view = _totalWarTeams[viewIndex];
                view.setScale(scale);
                view.setPageIndex(viewIndex);
                view.setRefreshMemberInfoListAction(new TeamMemberInfo.dTeamMemberInfoAction(refreshTeamInfoView));
                view.updateParty(team);
                view.setLoadAvatarDelegate(openAvatarInfo);
            }

            _supporterController.setPressedScale(1.4f * scale);

            setSelectedPartyCenter();
        }

        /// <summary>
        /// The panel is shifted by -posX and the clip offset by +posX together, so the selected
        /// view is shown centered at once. For a view at x = 800, the panel moves to -800 and
        /// clipOffset becomes 800. onCenter is then called directly so the selection state and
        /// labels follow.
        /// </summary>
        private void setSelectedPartyCenter()
        {
            int selectedIndex = _partyType - PartyType.TotalWarParty1;

            float posX = _totalWarTeams[selectedIndex].transform.localPosition.x;
            _scrollViewPanel.transform.localPosition = new Vector3(-posX, 0, 0);
            _scrollViewPanel.clipOffset = new Vector2(posX, 0);

            onCenter(_totalWarTeams[selectedIndex].gameObject);
        }

        /// <summary>
        /// Passed to each view as its refresh action. It reloads every party's members and then the
        /// supporter states in the list.
        /// </summary>
        private void refreshTeamInfoView()
        {
            for (PartyType team = PartyType.TotalWarParty1; (int) team < (int) PartyType.TotalWarBoundary; ++team)
            {
                int viewIndex = team - PartyType.TotalWarParty1;
                TeamInfoView view = _totalWarTeams[viewIndex];
                view.updateParty(team);
            }

            _supporterController.updateSupporterStates();
        }

        private void openAvatarInfo(DataCode.Value avatarCode)
        {
            MonoSingleton<DialogMenuManager>.instance.openSupporterInfo(avatarCode, InfoTabType.InfoTab);
        }

        /// <summary>
        /// Ignored when there is no centering component or it is disabled. Otherwise _partyType
        /// changes right away and CenterOn scrolls to that party's view.
        /// </summary>
        private void updateByCategory(PartyType partyType)
        {
            if (null == _currentUICenter || false == _currentUICenter.enabled) {
                return;
            }

            _partyType = partyType;
            _currentUICenter.CenterOn(_totalWarTeams[_partyType - PartyType.TotalWarParty1].transform);
        }

        private void setCurrentPartyUI()
        {
            for (PartyType team = PartyType.TotalWarParty1; (int) team < (int) PartyType.TotalWarBoundary; ++team)
            {
                // Exactly one toggle, the one for _partyType, is switched on.
                _toggles[team - PartyType.TotalWarParty1].Set(_partyType == team, true);
            }
            // The arrows are hidden at the ends, because previous/next do not wrap around.
            _rightArrow.SetActive((int) _partyType < (int) PartyType.TotalWarParty3);
            _leftArrow.SetActive((int) _partyType > (int) PartyType.TotalWarParty1);
            int teamIndex = _partyType - PartyType.TotalWarParty1;
            string strTeamName = "txt_ui_totalwar_team_";
            // The index picks the label key suffix. TotalWarParty2 (index 1) gives
            // "txt_ui_totalwar_team_second". An index other than 0–2 leaves the key without a
            // suffix.
            switch (teamIndex)
            {
                case 0:
                    strTeamName += "first";
                    break;

                case 1:
                    strTeamName += "second";
                    break;
                case 2:
                    strTeamName += "third";
                    break;
            }
            _teamNameLabel.text = L10n.getText(strTeamName);
        }

        private void onCenter(GameObject centerdObject)
        {
            TeamInfoView selectedObj = centerdObject.GetComponent<TeamInfoView>();
            if (null != selectedObj) {
                // The party comes from the page index set in updateTeamInfoView. A page index of 2
                // gives TotalWarParty1 + 2. Objects without a TeamInfoView leave the selection
                // unchanged, but setTeamInfoView still runs.
                _partyType = (PartyType) ((int) PartyType.TotalWarParty1 + selectedObj.pageIndex);
                _supporterManager.selectTotalWarParty(_partyType);
                setCurrentPartyUI();
            }

            _supporterController.setTeamInfoView(_totalWarTeams);
        }

        public void gevSelectTeam1()
        {
            updateByCategory(PartyType.TotalWarParty1);
        }

        public void gevSelectTeam2()
        {
            updateByCategory(PartyType.TotalWarParty2);
        }

        public void gevSelectTeam3()
        {
            updateByCategory(PartyType.TotalWarParty3);
        }
        
        public void gevSelectPrevTeam()
        {
            // At the first party, the request to go to the previous one is ignored.
            if ((int) _partyType <= (int) PartyType.TotalWarParty1) {
                return;
            }

            updateByCategory(_partyType - 1);
        }
        public void gevSelectNextTeam()
        {
            // At TotalWarParty3, the request to go to the next one is ignored.
            if ((int) _partyType >= (int) PartyType.TotalWarParty3) {
                return;
            }

            updateByCategory(_partyType + 1);
        }

        public void gevAutoSet()
        {
            classifySupporters();
        }

        /// <summary>
        /// Supporters already in another total war party are skipped. Roles other than supporter,
        /// tanker and dealer are dropped. The supporter role feeds the healer queue. Each list is
        /// sorted by its GameManager comparer before its codes are queued, so each slot takes the
        /// first code left in its queue.
        /// </summary>
        private void classifySupporters()
        {
            _healerQueue.Clear();
            _tankerQueue.Clear();
            _dealerQueue.Clear();

            List<Supporter> liHealerList = new List<Supporter>();
            List<Supporter> tankerList = new List<Supporter>();
            List<Supporter> dealerList = new List<Supporter>();

            var iter = Singleton<Account>.instance.supporters;

            while (iter.MoveNext())
            {
                Supporter supporter = iter.Current.Value;
                if (_supporterManager.isAnotherTotalWarPartyMember(_partyType, supporter.dataCode)) {
                    continue;
                }
                else if (supporter.npcTemplate.roleType == RoleType.Value.supporter) {
                    liHealerList.Add(supporter);
                }
                else if (supporter.npcTemplate.roleType == RoleType.Value.tanker) {
                    tankerList.Add(supporter);
                }
                else if (supporter.npcTemplate.roleType == RoleType.Value.dealer) {
                    dealerList.Add(supporter);
                }
            }

            GameManager gameManager = MonoSingleton<GameManager>.instance;
            liHealerList.Sort(gameManager.compareHealer);
            tankerList.Sort(gameManager.compareTanker);
            dealerList.Sort(gameManager.compareDealer);

            for (int i = 0, count = liHealerList.Count; i < count; i++)
            {
                _healerQueue.Enqueue(liHealerList[i].dataCode);
            }

            for (int i = 0, count = tankerList.Count; i < count; i++)
            {
                _tankerQueue.Enqueue(tankerList[i].dataCode);
            }

            for (int i = 0, count = dealerList.Count; i < count; i++)
            {
                _dealerQueue.Enqueue(dealerList[i].dataCode);
            }

            // The slots are filled in the order TANKER1, TANKER2, DEALER1, DEALER2, HEALER, so the
            // healer slot picks last and may get a fallback. For example, with 1 tanker, 4 dealers
            // and no healers: the tanker goes to TANKER1, the first dealer to TANKER2, the next
            // two dealers to the DEALER slots and the last dealer to HEALER. With fewer than five
            // candidates, the later slots receive Value.Invalid.
            _supporterManager.updateTotalWarParty(_partyType, TotalwarGroupIndex.TANKER1, getTanker());
            _supporterManager.updateTotalWarParty(_partyType, TotalwarGroupIndex.TANKER2, getTanker());
            _supporterManager.updateTotalWarParty(_partyType, TotalwarGroupIndex.DEALER1, getDealer());
            _supporterManager.updateTotalWarParty(_partyType, TotalwarGroupIndex.DEALER2, getDealer());
            _supporterManager.updateTotalWarParty(_partyType, TotalwarGroupIndex.HEALER, getHealer());

            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");

            refreshTeamInfoView();
        }

        /// <summary>
        /// The fallback order is tanker, then dealer, then healer. When all three queues are empty,
        /// it returns Value.Invalid.
        /// </summary>
        private Value getTanker()
        {
            if (_tankerQueue.Count > 0) {
                return _tankerQueue.Dequeue();
            }

            if (_dealerQueue.Count > 0) {
                return _dealerQueue.Dequeue();
            }

            if (_healerQueue.Count > 0) {
                return _healerQueue.Dequeue();
            }

            return Value.Invalid;
        }

        /// <summary>
        /// The fallback order is dealer, then tanker, then healer. When all three are empty, it
        /// returns Value.Invalid.
        /// </summary>
        private Value getDealer()
        {
            if (_dealerQueue.Count > 0) {
                return _dealerQueue.Dequeue();
            }

            if (_tankerQueue.Count > 0) {
                return _tankerQueue.Dequeue();
            }

            if (_healerQueue.Count > 0) {
                return _healerQueue.Dequeue();
            }

            return Value.Invalid;
        }

        /// <summary>
        /// The fallback order is healer, then dealer, then tanker. When all three are empty, it
        /// returns Value.Invalid.
        /// </summary>
        private Value getHealer()
        {
            if (_healerQueue.Count > 0) {
                return _healerQueue.Dequeue();
            }

            if (_dealerQueue.Count > 0) {
                return _dealerQueue.Dequeue();
            }

            if (_tankerQueue.Count > 0) {
                return _tankerQueue.Dequeue();
            }

            return Value.Invalid;
        }
	}
}
