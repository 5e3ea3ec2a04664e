/*
 * Edits the three guild total war teams in one dialog. The teams sit in a horizontally centered
 * scroll view, supporters are placed by drag and drop, and toggles, arrows and a label follow the
 * centered team. open sets the starting team and wires the callbacks. Then onCenter keeps
 * _partyType, the SupporterManager selection and the header UI in step whenever a team view is
 * centered, whether by swipe, toggle, arrow or the initial snap. Auto-set sorts the account's free
 * supporters into role queues and fills the current team's five slots with fallbacks between
 * roles. Pending drags are discarded on deactivation, on app resume and on multi-touch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Pelteto
{
    public class DialogGuildTotalWarEditParty : DialogBase
    {
        [SerializeField]
        UIDragDropRoot _dragDropRoot;
        [SerializeField]
        UICenterOnChild _currentUICenter;
        [SerializeField]
        GameObject _rightArrow;
        [SerializeField]
        GameObject _leftArrow;
        [SerializeField]
        UIToggle[] _toggles;
        [SerializeField]
        TeamInfoView[] _guildTotalWarTeams;
        [SerializeField]
        UILabel _teamNameLabel;
        [SerializeField]
        SupporterController _supporterController;
        [SerializeField]
        UIPanel _scrollViewPanel;

        /// <summary>
        /// Read in onActivateDialogMenu and used by onCenter and auto-set.
        /// </summary>
        SupporterManager _supporterManager;
        /// <summary>
        /// Current team; open must set it to a value from GuildTotalWarParty1 to
        /// GuildTotalWarParty3 before the array-index arithmetic below is valid.
        /// </summary>
        PartyType _partyType = PartyType.GuildTotalWarBoundary;


        /// <summary>
        /// Auto-set candidates in comparer order; refilled on each auto-set and drained by
        /// getTanker, getDealer and getHealer, so no supporter is placed twice.
        /// </summary>
        private Queue<DataCode.Value> _healerQueue = new Queue<DataCode.Value>();
        private Queue<DataCode.Value> _tankerQueue = new Queue<DataCode.Value>();
        private Queue<DataCode.Value> _dealerQueue = new Queue<DataCode.Value>();

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            _dragDropRoot.enabled = true;
        
            init(L10n.getText("txt_ui_totalwar_editteam_title"), gameObject);
            
            _supporterManager = Singleton<SupporterManager>.instance;
            
            uiUpdate();
        }

        /// <summary>
        /// Rebuilds the supporter list only when the account reports a new supporter, then resyncs
        /// the header and all three team views with any changes made in the other dialog.
        /// </summary>
        public override void backFromOtherDialogMenu()
        {
            base.backFromOtherDialogMenu();

            if (Singleton<Account>.instance.hasNewSupporter())
            {
                _supporterController.setSupporterList(PartyType.GuildTotalWarParty1);
            }

            setCurrentPartyUI();
            refreshTeamInfoView();
        }

        public override void onDeactivateDialogMenu()
        {
            // Done before disabling the root so dragged copies are destroyed and team members are
            // returned while the root still holds them.
            releaseDropItems();
            _dragDropRoot.enabled = false;
            
            base.onDeactivateDialogMenu();
        }

        void OnApplicationPause(bool pauseState)
        {
            // Runs on resume (pauseState false) so a drag interrupted by backgrounding does not
            // stay stranded.
            if(!pauseState)
            {
                releaseDropItems();
            }
        }

        void Update()
        {
            // A second finger cancels any drag in progress.
            if(Input.touchCount > 1)
            {
                releaseDropItems();
            }
        }

        public void open(PartyType partyType)
        {
            _supporterController.resetSortType();
            _supporterController.setSupporterList(PartyType.GuildTotalWarParty1);
            _supporterController.openUserInfo = openAvatarInfo;
            _currentUICenter.onCenter = onCenter;

            _partyType = partyType;

            updateTeamInfoView();
        }

        /// <summary>
        /// Dragged supporter copies under the root are destroyed, while dragged team members are
        /// sent back to their slots. The copies are collected into a list first and then destroyed,
        /// so the scan is finished before any object is removed.
        /// </summary>
        void releaseDropItems()
        {
            if(_dragDropRoot.transform.childCount <= 0)
                return;

            SupporterDragDropItem[] dragItems = _dragDropRoot.transform.GetComponentsInChildren<SupporterDragDropItem>();
            List<GameObject> destroyObjs = new List<GameObject>();
            for (int i = 0, loopCount = dragItems.Length; i < loopCount; ++i)
            {
                destroyObjs.Add(dragItems[i].gameObject);
            }

            for (int i = destroyObjs.Count - 1; i >= 0; i--)
            {
                NGUITools.Destroy(destroyObjs[i]);
            }

            TeamMemberDragDropItem[] teamItems = _dragDropRoot.transform.GetComponentsInChildren<TeamMemberDragDropItem>();
            for (int i = 0; i < teamItems.Length; ++i)
            {
                teamItems[i].backToOriginPos();
            }
        }

        /// <summary>
        /// Maps each party type to an array index by subtracting GuildTotalWarParty1, which relies
        /// on the three values being consecutive; for example, GuildTotalWarParty2 gives index 1.
        /// Each view gets its page index, party data and callbacks, then the selected team is
        /// snapped into view.
        /// </summary>
        void updateTeamInfoView()
        {
            float scale = 1.0f;
            for (PartyType index = PartyType.GuildTotalWarParty1; index <= PartyType.GuildTotalWarParty3; ++index)
            {
                int arrayIndex = (int)index - (int)PartyType.GuildTotalWarParty1;
                TeamInfoView teamInfoView = _guildTotalWarTeams[arrayIndex];
                teamInfoView.setScale(scale);
                teamInfoView.setPageIndex(arrayIndex);
                teamInfoView.setRefreshMemberInfoListAction(refreshTeamInfoView);
                teamInfoView.updateParty(index);

                teamInfoView.setLoadAvatarDelegate(openAvatarInfo);
            }
            _supporterController.setPressedScale(1.4f * scale);
            setSelectedPartyCenter();
        }

        /// <summary>
        /// Moves the panel left by the team's x position and shifts the clip offset right by the
        /// same amount, which shows that team without a centering animation. onCenter is then
        /// called directly, because no center event fires for this jump.
        /// </summary>
        void setSelectedPartyCenter()
        {
            int arrayIndex = (int)_partyType - (int)PartyType.GuildTotalWarParty1;
            float positionX = _guildTotalWarTeams[arrayIndex].transform.localPosition.x;
            _scrollViewPanel.transform.localPosition = new Vector3(-positionX, 0f, 0f);
            _scrollViewPanel.clipOffset = new Vector2(positionX, 0f);
            onCenter(_guildTotalWarTeams[arrayIndex].gameObject);
        }

        void refreshTeamInfoView()
        {
            for (PartyType index = PartyType.GuildTotalWarParty1; index <= PartyType.GuildTotalWarParty3; ++index)
            {
                int arrayIndex = (int)index - (int)PartyType.GuildTotalWarParty1;
                TeamInfoView teamInfoView = _guildTotalWarTeams[arrayIndex];
                teamInfoView.updateParty(index);
            }
            _supporterController.updateSupporterStates();
        }

        void openAvatarInfo(DataCode.Value avatarCode)
        {
            MonoSingleton<DialogMenuManager>.instance.openSupporterInfo(avatarCode, InfoTabType.InfoTab);
        }
        
        /// <summary>
        /// Ignored while the center component is missing or disabled. Otherwise CenterOn animates
        /// to the chosen team, and the resulting onCenter call sets _partyType again from that
        /// view's page index.
        /// </summary>
        void updateByCategory(PartyType partyType)
        {
            if (null == _currentUICenter || !_currentUICenter.enabled)
            {
                return;
            }

            _partyType = partyType;
            _currentUICenter.CenterOn(_guildTotalWarTeams[(int)_partyType - (int)PartyType.GuildTotalWarParty1].transform);
        }

        void setCurrentPartyUI()
        {
            for (PartyType index = PartyType.GuildTotalWarParty1; index <= PartyType.GuildTotalWarParty3; ++index)
            {
                // Only the toggle of the current team is turned on.
                _toggles[(int)index - (int)PartyType.GuildTotalWarParty1].Set(_partyType == index, true);
            }

            // Arrows hide at the ends, so neither points past team one or team three.
            _rightArrow.SetActive(_partyType < PartyType.GuildTotalWarParty3);
            _leftArrow.SetActive(_partyType > PartyType.GuildTotalWarParty1);

            int arrayIndex = (int)_partyType - (int)PartyType.GuildTotalWarParty1;
            string teamTitle = "txt_ui_totalwar_team_";
            // Index 0 gives "txt_ui_totalwar_team_first"; any index outside 0–2 leaves only the
            // prefix as the key.
            switch (arrayIndex)
            {
            case 0:
                teamTitle += "first";
                break;
            case 1:
                teamTitle += "second";
                break;
            case 2:
                teamTitle += "third";
                break;
            }
            _teamNameLabel.text = L10n.getText(teamTitle);
        }

        /// <summary>
        /// Works out the team from the centered view's page index (page 1 gives
        /// GuildTotalWarParty2), makes it the selected party in SupporterManager and refreshes the
        /// header. The team views are passed to the supporter controller even when the centered
        /// object has no TeamInfoView.
        /// </summary>
        void onCenter(GameObject centerdObject)
        {
            TeamInfoView currentOwnedTeamView = centerdObject.GetComponent<TeamInfoView>();
            if (null != currentOwnedTeamView)
            {
                _partyType = (PartyType)((int)PartyType.GuildTotalWarParty1 + currentOwnedTeamView.pageIndex);
                _supporterManager.selectGuildTotalWarParty(_partyType);
                setCurrentPartyUI();
            }

            _supporterController.setTeamInfoView(_guildTotalWarTeams);
        }
        public void gevSelectTeam1()
        {
            updateByCategory(PartyType.GuildTotalWarParty1);
        }

        public void gevSelectTeam2()
        {
            updateByCategory(PartyType.GuildTotalWarParty2);
        }

        public void gevSelectTeam3()
        {
            updateByCategory(PartyType.GuildTotalWarParty3);
        }

        /// <summary>
        /// Stops at the first team; the next-team handler mirrors this at the third.
        /// </summary>
        public void gevSelectPrevTeam()
        {
            if (_partyType <= PartyType.GuildTotalWarParty1)
            {
                return;
            }

            updateByCategory((PartyType)(_partyType - 1));
        }

        public void gevSelectNextTeam()
        {
            if (_partyType >= PartyType.GuildTotalWarParty3)
            {
                return;
            }

            updateByCategory((PartyType)(_partyType + 1));
        }

        public void gevAutoSet()
        {
            classifySupporters();
        }

        /// <summary>
        /// Skips supporters already in another guild total war party and buckets the rest by role;
        /// roleType supporter goes to the healer list, and other roles are left out. Each list is
        /// sorted by its GameManager comparer. Slots 0–1 take tankers, 2–3 dealers and 4 a healer,
        /// each borrowing from the other queues when its own is empty. Example: 1 tanker, 3 dealers
        /// and no healers gives tanker, dealer, dealer, dealer, Invalid.
        /// </summary>
        void classifySupporters()
        {
            _healerQueue.Clear();
            _tankerQueue.Clear();
            _dealerQueue.Clear();

            List<Supporter> healerList = new List<Supporter>();
            List<Supporter> tankerList = new List<Supporter>();
            List<Supporter> dealerList = new List<Supporter>();

            Dictionary<DataCode.Value, Supporter>.Enumerator iter = Singleton<Account>.instance.supporters;
            while (iter.MoveNext())
            {
                Supporter supporter = iter.Current.Value;

                if (_supporterManager.isAnotherGuildTotalWarPartyMember(_partyType, supporter.dataCode))
                {
                    continue;
                }

                if (supporter.npcTemplate.roleType == RoleType.Value.supporter)
                {
                    healerList.Add(supporter);
                }
                else if (supporter.npcTemplate.roleType == RoleType.Value.tanker)
                {
                    tankerList.Add(supporter);
                }
                else if (supporter.npcTemplate.roleType == RoleType.Value.dealer)
                {
                    dealerList.Add(supporter);
                }

            }

            GameManager gameManager = MonoSingleton<GameManager>.instance;
            healerList.Sort(gameManager.compareHealer);
            tankerList.Sort(gameManager.compareTanker);
            dealerList.Sort(gameManager.compareDealer);

            for (int i = 0, loopCount = healerList.Count; i < loopCount; ++i)
            {
                _healerQueue.Enqueue(healerList[i].dataCode);
            }
            for (int i = 0, loopCount = tankerList.Count; i < loopCount; ++i)
            {
                _tankerQueue.Enqueue(tankerList[i].dataCode);
            }
            for (int i = 0, loopCount = dealerList.Count; i < loopCount; ++i)
            {
                _dealerQueue.Enqueue(dealerList[i].dataCode);
            }

            _supporterManager.updateGuildTotalWarParty(_partyType, 0, getTanker());
            _supporterManager.updateGuildTotalWarParty(_partyType, 1, getTanker());
            _supporterManager.updateGuildTotalWarParty(_partyType, 2, getDealer());
            _supporterManager.updateGuildTotalWarParty(_partyType, 3, getDealer());
            _supporterManager.updateGuildTotalWarParty(_partyType, 4, getHealer());

            MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            refreshTeamInfoView();
        }

        /// <summary>
        /// Tanker first, then dealer, then healer; Invalid once all three queues are empty.
        /// </summary>
        DataCode.Value getTanker()
        {
            if (_tankerQueue.Count > 0)
                return _tankerQueue.Dequeue();
            if (_dealerQueue.Count > 0)
                return _dealerQueue.Dequeue();
            if (_healerQueue.Count > 0)
                return _healerQueue.Dequeue();

            return DataCode.Value.Invalid;
        }

        /// <summary>
        /// Dealer first, then tanker, then healer.
        /// </summary>
        DataCode.Value getDealer()
        {
            if (_dealerQueue.Count > 0)
                return _dealerQueue.Dequeue();
            if (_tankerQueue.Count > 0)
                return _tankerQueue.Dequeue();
            if (_healerQueue.Count > 0)
                return _healerQueue.Dequeue();

            return DataCode.Value.Invalid;
        }

        /// <summary>
        /// Healer first, then dealer, then tanker.
        /// </summary>
        DataCode.Value getHealer()
        {
            if (_healerQueue.Count > 0)
                return _healerQueue.Dequeue();
            if (_dealerQueue.Count > 0)
                return _dealerQueue.Dequeue();
            if (_tankerQueue.Count > 0)
                return _tankerQueue.Dequeue();

            return DataCode.Value.Invalid;
        }
    } 
}
