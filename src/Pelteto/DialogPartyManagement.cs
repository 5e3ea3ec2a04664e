/*
 * Dialog for arranging supporter parties in three categories: normal parties, raid parties and an
 * experience-exchange screen with two supporter slots. updateByCategory switches category and
 * sends the chosen party type to the server through ContentManager.reqSetParty, with
 * updateTeamInfoView as the callback. updateTeamInfoView rebuilds one TeamInfoView page and one
 * index toggle per party type in the category, then setPartyPosition scrolls to the selected
 * party. The centering component then calls onCenter, which tracks the page, label, arrows and
 * selected party. Auto-set builds a role-interleaved, power-sorted list of supporters, cached in
 * _sortedSupporter until the dialog deactivates. Open drag-drop items are released on multi-touch,
 * app resume and deactivation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    public class DialogPartyManagement : DialogBase
    {
        [SerializeField]
        private UIDragDropRoot dragDropRoot;
        [SerializeField]
        UIScrollView normalPartyScrollView;
        [SerializeField]
        UIScrollView raidPartyScrollView;
        [SerializeField]
        GridController normalGridController;
        [SerializeField]
        GridController raidGridController;
        [SerializeField]
        UICenterOnChild normalUICenter;
        [SerializeField]
        UICenterOnChild raidUICenter;
        [SerializeField]
        UILabel partyLabel;
        [SerializeField]
        GridController indexButtonGridController;
        [SerializeField]
        GameObject leftArrow;
        [SerializeField]
        GameObject rightArrow;
        [SerializeField]
        GameObject backLeftArrow;
        [SerializeField]
        GameObject backRightArrow;
        [SerializeField]
        GameObject autoEquip;
        [SerializeField]
        UIToggle[] toggles;
        [SerializeField]
        SupporterController supporterController;
        [SerializeField]
        GameObject expChangeObject;
        [SerializeField] TeamMemberInfo[] supporterInfo;
        [SerializeField] GameObject[] hideExpChangeObject;

        GameObject _expChangeObject;
        ExpChangePopup _expChangePopup;
        UIScrollView _currentScrollView;
        GridController _currentGridController;
        UICenterOnChild _currentUICenter;
        /// <summary>
        /// One entry per page of the current category, indexed by page index. It is rebuilt
        /// whenever updateTeamInfoView runs.
        /// </summary>
        List<TeamInfoView> _teamInfoViewList = new List<TeamInfoView>();
        TeamInfoView _currentTeamInfoView;
        /// <summary>
        /// _currentPageIndex is the centered page, 0-based. _currentPageCount is the category's
        /// maximum party count, used to bound page navigation.
        /// </summary>
        int _currentPageIndex;
        int _currentPageCount;
        /// <summary>
        /// Starts as None so the first updateByCategory call always takes the different-category
        /// path and configures the panels.
        /// </summary>
        PartyType _partyType = PartyType.None;
        Account _account;
        SupporterManager _supporterManager;
        /// <summary>
        /// Auto-set order cached between presses. It is null until the first auto-set and is
        /// cleared again on deactivation.
        /// </summary>
        List<DataCode.Value> _sortedSupporter;
        float _cardScale = 1.0f;
        List<UIToggle> _indexButtonList = new List<UIToggle>();

        private void setCurrentPartyType(PartyType partyType)
        {
            _partyType = partyType;
        }

        /// <summary>
        /// _account and _supporterManager are assigned here. Later handlers that read them rely on
        /// this having run first.
        /// </summary>
        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();
            dragDropRoot.enabled = true;
            init(L10n.getText("txt_ui_supporter_management"), gameObject);
            _account = Singleton<Account>.instance;
            _supporterManager = Singleton<SupporterManager>.instance;
            MonoSingleton<AudioManager>.instance.stopVoices();
            MonoSingleton<AudioManager>.instance.stopAndPlayEffectSound("Voice_Party");

            uiUpdate();

            if (hideExpChangeObject != null)
            {
                for (int i = 0; i < hideExpChangeObject.Length; ++i)
                    hideExpChangeObject[i].SetActive(PropertyTable.enableExpChange);
            }
        }

        /// <summary>
        /// Returning from another dialog re-runs updateByCategory with the current type, which
        /// takes the same-category path and only rebuilds the pages. The supporter list is rebuilt
        /// only if new supporters appeared.
        /// </summary>
        public override void backFromOtherDialogMenu()
        {
            base.backFromOtherDialogMenu();

            if (_account.hasNewSupporter())
            {
                supporterController.setSupporterList(_partyType);
            }

            updateByCategory(_partyType);
            refreshTeamInfoView();
        }

        /// <summary>
        /// Drag items are released before the root is disabled, so nothing is left mid-drag. The
        /// final party is then sent with no callback, the auto-set cache is dropped and
        /// new-supporter marks are cleared.
        /// </summary>
        public override void onDeactivateDialogMenu()
        {
            releaseDropItems();
            dragDropRoot.enabled = false;

            base.onDeactivateDialogMenu();

            MonoSingleton<ContentManager>.instance.reqSetParty(_partyType, null, "PartyManagement Deactivate");
            if (null != _sortedSupporter)
            {
                _sortedSupporter.Clear();
                _sortedSupporter = null;
            }

            Singleton<Account>.instance.clearNewSupporters();
            refreshTeamInfoView();
        }

        public override void closeDialogMenu()
        {
            base.closeDialogMenu();

            if (MonoSingleton<SquareManager>.hasInstance())
            {
                MonoSingleton<SquareManager>.instance.respawnSupporters();
            }
        }

        public override void revertPartyInfo()
        {
            base.revertPartyInfo();
            updateTeamInfoView();
        }

        /// <summary>
        /// pauseState false means the app is resuming, so any drag left open across the pause is
        /// cancelled.
        /// </summary>
        void OnApplicationPause(bool pauseState)
        {
            if (false == pauseState)
            {
                releaseDropItems();
            }
        }

        void Update()
        {
            // A second finger cancels all drags, so only single-touch drag-drop is allowed.
            if (Input.touchCount > 1)
            {
                releaseDropItems();
            }
        }

        /// <summary>
        /// Entry point after activation. It resets sorting, loads the supporter list for partyType,
        /// switches category and hooks onCenter to both centering components.
        /// </summary>
        public void openPartyManagement(PartyType partyType)
        {
            supporterController.resetSortType();
            supporterController.setSupporterList(partyType);
            supporterController.openUserInfo = new SupporterController.dSupporterControllerAction(openAvatarInfo);
            updateByCategory(partyType);

            if (null != _currentTeamInfoView)
            {
                _currentTeamInfoView.updateMembersState(_partyType);
            }

            normalUICenter.onCenter = onCenter;
            raidUICenter.onCenter = onCenter;
        }
              
        /// <summary>
        /// Keeps the two exchange slots distinct. When both hold the same avatar code, the slot
        /// other than index is cleared (index 0 clears slot 1, index 1 clears slot 0). This also
        /// happens when both slots are empty.
        /// </summary>
        public void checkExpChangeSameCard(int index)
        {
            bool isSameCard = false;

            isSameCard = (supporterInfo[0].avatarCode == supporterInfo[1].avatarCode);

            if (isSameCard == true)
            {
                int copareIndex = Mathf.Abs(index - 1);
                supporterInfo[copareIndex].setAvatarCard(null, copareIndex);
            }
        }
        
        void releaseDropItems()
        {
            if (dragDropRoot.transform.childCount <= 0)
            {
                return;
            }

            // Items are gathered into a separate list before any is destroyed, and then destroyed
            // from last to first.
            SupporterDragDropItem[] items = dragDropRoot.transform.GetComponentsInChildren<SupporterDragDropItem>();
            List<GameObject> dragDropItems = new List<GameObject>();
            for (int i = 0, count = items.Length; i < count; ++i)
            {
                dragDropItems.Add(items[i].gameObject);
            }
            for (int i = dragDropItems.Count - 1; i >= 0; --i)
            {
                NGUITools.Destroy(dragDropItems[i]);
            }

            // Team members being dragged are not destroyed but returned to their original
            // positions.
            TeamMemberDragDropItem[] teamMembers = dragDropRoot.transform.GetComponentsInChildren<TeamMemberDragDropItem>();
            for (int i = 0, count = teamMembers.Length; i < count; ++i)
            {
                teamMembers[i].backToOriginPos();
            }
        }

        void openAvatarInfo(DataCode.Value avatarCode)
        {
            MonoSingleton<DialogMenuManager>.instance.openSupporterInfo(avatarCode);
        }

        void refreshTeamInfoView()
        {
            if (null != _currentTeamInfoView)
            {
                _currentTeamInfoView.updateParty(_partyType);
            }

            supporterController.updateSupporterStates();
        }

        /// <summary>
        /// Within the same category (for example normal party 1 to party 2) only the server request
        /// and page rebuild happen, and the panels stay as they are. A category change hides all
        /// panels and rewires the current scroll view, grid and centering component. The exp-change
        /// category leaves them null.
        /// </summary>
        void updateByCategory(PartyType partyType)
        {
            if (true == PartyDef.isSameCategory(_partyType, partyType))
            {
                if (_partyType != partyType)
                {
                    // A new type is requested from the server and the pages are also rebuilt
                    // immediately. The callback rebuilds them again when the request completes.
                    MonoSingleton<ContentManager>.instance.reqSetParty(partyType, ()=>updateTeamInfoView(), "PartyManagement, is same category");
                    setCurrentPartyType(partyType);
                }
                updateTeamInfoView();
                return;
            }
            MonoSingleton<ContentManager>.instance.reqSetParty(partyType, ()=>updateTeamInfoView(), "PartyManagement, update by category");
            setCurrentPartyType(partyType);

            hideAllPanels();
            if (true == PartyDef.isNormalParty(_partyType))
            {
                _currentUICenter = normalUICenter;
                _currentGridController = normalGridController;
                _currentScrollView = normalPartyScrollView;
                normalPartyScrollView.gameObject.SetActive(true);

                // _currentPageCount bounds gevNextPage and the arrow display for this category.
                _cardScale = 1.0f;
                _currentPageCount = PartyDef.maxNormalPartyCount;

                expChangeObject.SetActive(false);
                backRightArrow.SetActive(true);
                backLeftArrow.SetActive(true);
                indexButtonGridController.gameObject.SetActive(true);
                autoEquip.SetActive(true);
            }
            else if (true == PartyDef.isRaidParty(_partyType))
            {
                _currentUICenter = raidUICenter;
                _currentGridController = raidGridController;
                _currentScrollView = raidPartyScrollView;
                raidPartyScrollView.gameObject.SetActive(true);

                _cardScale = 1.0f;
                _currentPageCount = PartyDef.maxRaidPartyCount;

                expChangeObject.SetActive(false);
                backRightArrow.SetActive(true);
                backLeftArrow.SetActive(true);
                indexButtonGridController.gameObject.SetActive(true);
                autoEquip.SetActive(true);
            }
            else if (_partyType == PartyType.SupporterExpChange)
            {
                normalPartyScrollView.gameObject.SetActive(false);
                raidPartyScrollView.gameObject.SetActive(false);

                expChangeObject.SetActive(true);
                rightArrow.SetActive(false);
                leftArrow.SetActive(false);
                backRightArrow.SetActive(false);
                backLeftArrow.SetActive(false);
                indexButtonGridController.gameObject.SetActive(false);
                autoEquip.SetActive(false);
                partyLabel.text = L10n.getText("txt_msg_expchange_exp_supporter");
                resetExpExchangeSupporter();
                if (null != _currentTeamInfoView)
                {
                    _currentTeamInfoView.updateParty(_partyType);
                }
                supporterController.setTeamMemberInfo(supporterInfo);
                toggles[2].Set(true, true);
            }
            // The pressed scale follows the card scale, so with _cardScale 1 a pressed card is
            // shown at 1.4.
            supporterController.setPressedScale(1.4f * _cardScale);
            updateTeamInfoView();
        }

        void updateTeamInfoView()
        {
            // Returning here matters because the exp-change category leaves _currentGridController
            // and _currentScrollView null.
            if (_partyType == PartyType.SupporterExpChange)
            {
                return;
            }

            _currentGridController.removeAllItem();
            _teamInfoViewList.Clear();
            indexButtonGridController.removeAllItem();
            _indexButtonList.Clear();

            PartyType startPartyType = PartyType.NormalParty1;
            PartyType endPartyType = PartyType.NormalBoundary;
            if (true == PartyDef.isNormalParty(_partyType))
            {
                startPartyType = PartyType.NormalParty1;
                endPartyType = PartyType.NormalBoundary;
            }
            else if (true == PartyDef.isRaidParty(_partyType))
            {
                startPartyType = PartyType.RaidParty1;
                endPartyType = PartyType.RaidBoundary;
            }

            // Walks the enum range from the category's first party up to its boundary, exclusive,
            // so page index = type − first type. A type outside both categories falls back to the
            // normal range.
            for (PartyType i = startPartyType; i < endPartyType; ++i)
            {
                GameObject obj = _currentGridController.addItem();
                TeamInfoView view = obj.GetComponent<TeamInfoView>();
                view.setScale(_cardScale);
                view.setPageIndex(i - startPartyType);
                view.setRefreshMemberInfoListAction(refreshTeamInfoView);
                view.updateParty(i);
                view.setLoadAvatarDelegate(openAvatarInfo);
                _teamInfoViewList.Add(view);

                obj = indexButtonGridController.addItem();
                UIToggle toggle = obj.GetComponent<UIToggle>();
                // Index toggles start off; onCenter switches on the one for the centered page.
                toggle.Set(false, true);
                _indexButtonList.Add(toggle);
            }

            _currentScrollView.ResetPosition();
            setPartyPosition();
        }

        /// <summary>
        /// Scrolls directly to the party the supporter manager has selected. The scroll view moves
        /// by the negative of that page's local position and the panel clipOffset is set to the
        /// same position, so clipping follows. Example: a page at x=1200 puts the scroll view at
        /// x=−1200 with clipOffset (1200, y). CenterOn then fires onCenter.
        /// </summary>
        void setPartyPosition()
        {
            toggles[0].Set(PartyDef.isNormalParty(_partyType), true);
            toggles[1].Set(PartyDef.isRaidParty(_partyType), true);

            int index = 0;
            if (PartyDef.isNormalParty(_partyType))
            {
                index = (int)(_supporterManager.selectedNormalPartyType) - (int)(PartyType.NormalParty1);
            }
            else if (PartyDef.isRaidParty(_partyType))
            {
                index = (int)(_supporterManager.selectedRaidPartyType) - (int)(PartyType.RaidParty1);
            }
            Vector2 position = new Vector2(_teamInfoViewList[index].transform.localPosition.x, _teamInfoViewList[index].transform.localPosition.y);
            _currentScrollView.transform.localPosition = new Vector3(
                -position.x, 
                -position.y, 
                _currentScrollView.transform.localPosition.z
            );
            _currentScrollView.GetComponent<UIPanel>().clipOffset = position;
            _currentUICenter.CenterOn(_teamInfoViewList[index].transform);
        }
                
        void hideAllPanels()
        {
            normalPartyScrollView.gameObject.SetActive(false);
            raidPartyScrollView.gameObject.SetActive(false);

            _currentUICenter = null;
            _currentGridController = null;
            _currentScrollView = null;
        }

        /// <summary>
        /// Called whenever a page snaps to center. The team-info list is handed to the supporter
        /// controller even when the centered object has no TeamInfoView.
        /// </summary>
        void onCenter(GameObject centeredObject)
        {
            _currentTeamInfoView = centeredObject.GetComponent<TeamInfoView>();

            if (null != _currentTeamInfoView)
            {
                _currentPageIndex = _currentTeamInfoView.pageIndex;
                _indexButtonList[_currentPageIndex].Set(true, true);

                setPartyLabel();
                setSelectedPartyType();
                activateDirectionArrow();
            }

            supporterController.setTeamInfoView(_teamInfoViewList);
        }
        
        void setPartyLabel()
        {
            string keyString = string.Empty;
            if (true == PartyDef.isNormalParty(_partyType))
            {
                keyString = "txt_ui_normal_party";
            }
            else if (true == PartyDef.isRaidParty(_partyType))
            {
                keyString = "txt_ui_raid_party";
            }

            // Page numbers are shown 1-based, for example page index 0 shows as "… 1".
            partyLabel.text = string.Format("{0} {1}", L10n.getText(keyString), _currentPageIndex + 1);
        }

        /// <summary>
        /// Turns the centered page into a party type by adding a fixed offset for each category,
        /// and selects it in the supporter manager unless it is already current. The type the
        /// manager ends up reporting is adopted, so _partyType follows the manager.
        /// </summary>
        void setSelectedPartyType()
        {
            if (true == PartyDef.isNormalParty(_partyType))
            {
                PartyType selectedType = (PartyType)(_currentPageIndex + 1);
                if (_partyType == selectedType)
                {
                    return;
                }
                _supporterManager.selectNormalParty(selectedType, ()=>updateTeamInfoView(), "PartyManagement OnCenter");
                if (_partyType != _supporterManager.selectedNormalPartyType)
                {
                    setCurrentPartyType(_supporterManager.selectedNormalPartyType);
                }
            }
            else if (true == PartyDef.isRaidParty(_partyType))
            {
                PartyType selectedType = (PartyType)(_currentPageIndex + 11);
                if (_partyType == selectedType)
                {
                    return;
                }
                _supporterManager.selectRaidParty(selectedType, ()=>updateTeamInfoView(), "PartyManagement OnCenter");
                if (_partyType != _supporterManager.selectedRaidPartyType)
                {
                    setCurrentPartyType(_supporterManager.selectedRaidPartyType);
                }
            }
        }

        /// <summary>
        /// Example with 3 pages: page 0 shows only the right arrow, page 1 shows both and page 2
        /// shows only the left arrow.
        /// </summary>
        void activateDirectionArrow()
        {
            rightArrow.SetActive(_currentPageIndex < _currentPageCount - 1);
            leftArrow.SetActive(_currentPageIndex > 0);
        }
        
        /// <summary>
        /// Refuses the exchange and shows a message when any slot is empty (avatar code 0).
        /// </summary>
        bool checkExpExchangeSupporter()
        {
            bool isEmptySupporter = false;
            for (int i = 0; i < supporterInfo.Length; ++i)
            {
                if (supporterInfo[i].avatarCode == 0)
                {
                    isEmptySupporter = true;
                }
            }

            if (isEmptySupporter)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_nothing_supporter"));
                return false;
            }

            return true;
        }

        void supporterListReset()
        {
            supporterController.setSupporterList(PartyType.None);
        }

        void resetExpExchangeSupporter()
        {  
            for (int i = 0; i < supporterInfo.Length; ++i)
            {
                supporterInfo[i].resetAvatar();
            }
        }

        /// <summary>
        /// When coming from another category, the current party type is sent to the server first,
        /// then the selected normal party is shown.
        /// </summary>
        public void gevCategoryNormalParty()
        {            
            if (false == PartyDef.isSameCategory(_partyType, _supporterManager.selectedNormalPartyType))
            {
                MonoSingleton<ContentManager>.instance.reqSetParty(_partyType, ()=>updateTeamInfoView(), "PartyManagement, deferent category");
            }
            updateByCategory(_supporterManager.selectedNormalPartyType);
        }

        public void gevCategoryRaidParty()
        {
            if (false == PartyDef.isSameCategory(_partyType, _supporterManager.selectedRaidPartyType))
            {
                MonoSingleton<ContentManager>.instance.reqSetParty(_partyType, ()=>updateTeamInfoView(), "PartyManagement, deferent category");
            }
            updateByCategory(_supporterManager.selectedRaidPartyType);
        }

        public void gevCategoryExpChange()
        {
            updateByCategory(PartyType.SupporterExpChange);
        }
        
        public void gevNextPage()
        {
            if (null == _currentUICenter)
                return;

            if (false == _currentUICenter.enabled)
                return;

            if (null == _currentTeamInfoView)
                return;

            if (_currentPageIndex >= _currentPageCount - 1)
                return;

            _currentUICenter.CenterOn(_teamInfoViewList[_currentPageIndex + 1].transform);
        }

        public void gevPrevPage()
        {
            if (null == _currentUICenter)
                return;

            if (false == _currentUICenter.enabled)
                return;

            if (null == _currentTeamInfoView)
                return;

            if (_currentPageIndex <= 0)
                return;

            _currentUICenter.CenterOn(_teamInfoViewList[_currentPageIndex - 1].transform);
        }

        public void gevAutoSet()
        {
            classifySupporters();
        }

        /// <summary>
        /// The popup gets both slot codes. Its callbacks reload the supporter list and clear the
        /// slots, and the GUIDepthObject close event is routed to the popup's own close. The slots
        /// are also cleared right after opening.
        /// </summary>
        public void gevExpExchange()
        {
            if (checkExpExchangeSupporter())
            {
                _expChangePopup = GUIObject.activate<ExpChangePopup>(ref _expChangeObject, "EXP_Transfer_Popup", this.transform);
                _expChangePopup.open(supporterInfo[0].avatarCode, supporterInfo[1].avatarCode, ExpChangePopup.ExpChangeType.ExChange);
                _expChangePopup.setCallback(supporterListReset, resetExpExchangeSupporter);
                GUIDepthObject depth = _expChangePopup.GetComponent<GUIDepthObject>();
                depth.closeEvent = _expChangePopup.gevClose;
                for (int i = 0; i < supporterInfo.Length; ++i)
                {
                    supporterInfo[i].resetAvatar();
                }
            }   
        }
        
        public void gevExpMovement()
        {
            if (checkExpExchangeSupporter())
            {
                _expChangePopup = GUIObject.activate<ExpChangePopup>(ref _expChangeObject, "EXP_Transfer_Popup", this.transform);
                _expChangePopup.open(supporterInfo[0].avatarCode, supporterInfo[1].avatarCode, ExpChangePopup.ExpChangeType.Movement);
                _expChangePopup.setCallback(supporterListReset, resetExpExchangeSupporter);
                GUIDepthObject depth = _expChangePopup.GetComponent<GUIDepthObject>();
                depth.closeEvent = _expChangePopup.gevClose;
                for (int i = 0; i < supporterInfo.Length; ++i)
                {
                    supporterInfo[i].resetAvatar();
                }
            }
        }
        
        /// <summary>
        /// With a cached order, the same list is applied again without reclassifying. Otherwise
        /// supporters are grouped by role, and any role other than supporter, tanker or dealer is
        /// left out. Each group is sorted by descending base battle power.
        /// </summary>
        void classifySupporters()
        {
            if (null != _sortedSupporter)
            {
                if (true == PartyDef.isNormalParty(_partyType))
                {
                    setNormalPartyMember();
                }
                else if (true == PartyDef.isRaidParty(_partyType))
                {
                    setRaidPartyMember();
                }
                return;
            }

            List<Supporter> supporter = new List<Supporter>(_account.supporterCount);
            List<Supporter> tanker = new List<Supporter>(_account.supporterCount);
            List<Supporter> dealer = new List<Supporter>(_account.supporterCount);

            foreach (var item in _account.copySupporters())
            {
                Supporter sup = item.Value;

                if (sup.npcTemplate.roleType == RoleType.Value.supporter)
                {
                    supporter.Add(sup);
                }
                else if (sup.npcTemplate.roleType == RoleType.Value.tanker)
                {
                    tanker.Add(sup);
                }
                else if (sup.npcTemplate.roleType == RoleType.Value.dealer)
                {
                    dealer.Add(sup);
                }
            }

            supporter.Sort(sortBattlePower);
            tanker.Sort(sortBattlePower);
            dealer.Sort(sortBattlePower);

            setOrderOfPrioritySupporter(supporter, tanker, dealer);
        }

        /// <summary>
        /// The active avatar's role decides which group comes last. A dealer gets healer, tanker,
        /// dealer. A tanker gets healer, dealer, tanker. A supporter gets tanker, dealer, healer.
        /// For any other role nothing is built and no party changes.
        /// </summary>
        void setOrderOfPrioritySupporter(List<Supporter> healer, List<Supporter> tanker, List<Supporter> dealer)
        {
            RoleType.Value activeAvatarRoleType = _account.activeAvatar.playerTemplate.roleType;
            if (activeAvatarRoleType == RoleType.Value.dealer)
            {
                setSortedSupporter(healer, tanker, dealer);
            }
            else if (activeAvatarRoleType == RoleType.Value.tanker)
            {
                setSortedSupporter(healer, dealer, tanker);
            }
            else if (activeAvatarRoleType == RoleType.Value.supporter)
            {
                setSortedSupporter(tanker, dealer, healer);
            }
        }

        /// <summary>
        /// Interleaves the three groups round-robin up to the longest group's length. Example:
        /// [A1,A2], [B1] and [C1,C2,C3] become A1, B1, C1, A2, C2, C3. The result replaces the
        /// cache and is applied to the current category.
        /// </summary>
        void setSortedSupporter(List<Supporter> primarySupporter, List<Supporter> secondarySupporter, List<Supporter> thirdRankedSupporter)
        {
            int biggerCount = 0;
            int listCount0 = primarySupporter.Count;
            int listCount1 = secondarySupporter.Count;
            int listCount2 = thirdRankedSupporter.Count;
            if (biggerCount < listCount0)
                biggerCount = listCount0;
            if (biggerCount < listCount1)
                biggerCount = listCount1;
            if (biggerCount < listCount2)
                biggerCount = listCount2;

            _sortedSupporter = new List<DataCode.Value>();
            for (int i = 0; i < biggerCount; ++i)
            {
                if (i < listCount0 && listCount0 > 0)
                {
                    _sortedSupporter.Add(primarySupporter[i].dataCode);
                }
                if (i < listCount1 && listCount1 > 0)
                {
                    _sortedSupporter.Add(secondarySupporter[i].dataCode);
                }
                if (i < listCount2 && listCount2 > 0)
                {
                    _sortedSupporter.Add(thirdRankedSupporter[i].dataCode);
                }
            }

            if (true == PartyDef.isNormalParty(_partyType))
            {
                setNormalPartyMember();
            }
            else if (true == PartyDef.isRaidParty(_partyType))
            {
                setRaidPartyMember();
            }
        }

        /// <summary>
        /// Returns rhs − lhs so stronger supporters sort first. Example: lhs 500 and rhs 800 give
        /// 300, so rhs is placed ahead.
        /// </summary>
        int sortBattlePower(Supporter lhs, Supporter rhs)
        {
            GameManager gameManager = MonoSingleton<GameManager>.instance;
            int compareResult = gameManager.getAvatarBaseBattlePower(rhs) - gameManager.getAvatarBaseBattlePower(lhs);

            return compareResult;
        }

        /// <summary>
        /// Fills the two normal-party slots from the start of the sorted list. Slots beyond the
        /// list length are set to Invalid. Example: a single supporter fills slot 0 and empties
        /// slot 1.
        /// </summary>
        void setNormalPartyMember()
        {
            int supporterCount = _sortedSupporter.Count;
            for (int i = 0; i < 2; ++i)
            {
                if (supporterCount - 1 < i)
                {
                    _supporterManager.updateNormalParty(i, DataCode.Value.Invalid);
                }
                else
                {
                    _supporterManager.updateNormalParty(i, _sortedSupporter[i]);
                }
            }
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            refreshTeamInfoView();
        }

        /// <summary>
        /// Same as the normal case with five raid slots. Example: three sorted supporters fill
        /// slots 0–2, and slots 3–4 become Invalid.
        /// </summary>
        void setRaidPartyMember()
        {
            int supporterCount = _sortedSupporter.Count;
            for (int i = 0; i < 5; ++i)
            {
                if (supporterCount - 1 < i)
                {
                    _supporterManager.updateRaidParty(i, DataCode.Value.Invalid);
                }
                else
                {
                    _supporterManager.updateRaidParty(i, _sortedSupporter[i]);
                }
            }
            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            refreshTeamInfoView();
        }
    }
}
