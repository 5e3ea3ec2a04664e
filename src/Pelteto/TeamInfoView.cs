/*
 * Lays out a row of team member slots, one TeamMemberInfo per configured transform, and fills them
 * from party data held by SupporterManager and Account. Slots are built lazily by open or
 * setPageIndex, so one of those must run before the methods that hand delegates down or fill
 * cards. For normal and raid parties slot 0 holds the player's active avatar and supporters fill
 * slots 1 onward; for total war and guild total war parties supporters fill every slot from 0. The
 * party type last passed to updateParty or selectParty is kept and decides which slots
 * readyToInsert arms.
 */
using UnityEngine;
using Value = Pelteto.DataCode.Value;

namespace Pelteto
{
    public class TeamInfoView : MonoBehaviour
    {
        #region -- Variables

        /// <summary>
        /// One slot per entry; its length sets the size of both parallel arrays below, which Awake
        /// allocates.
        /// </summary>
        [SerializeField]
        Transform[] membersTransform;

        /// <summary>
        /// Spawned slot objects and their TeamMemberInfo components, indexed like membersTransform;
        /// entries stay null until setMembersInfo builds them.
        /// </summary>
        GameObject[] _membersInfoObject;
        TeamMemberInfo[] _membersInfo;

        [SerializeField]
        GameObject supporters;

        Account _account;

        SupporterManager _supporterManager;

        /// <summary>
        /// Set by updateParty or selectParty and read later by readyToInsert.
        /// </summary>
        PartyType _partyType;
        /// <summary>
        /// Stays -1 until setPageIndex is called; nothing else in this class changes it.
        /// </summary>
        int _pageIndex = -1;

        /// <summary>
        /// Multiplier for slots built outside the inventory view. It is only read when a slot is
        /// first built, so setScale must come before open or setPageIndex to have any effect.
        /// </summary>
        float _cardScale = 1;

        #endregion

        #region -- Properties

        public int pageIndex
        {
            get { return _pageIndex; }
        }

        #endregion

        #region -- Super Methods

        /// <summary>
        /// Sizes the slot arrays from the inspector list and caches the singletons that every fill
        /// method reads.
        /// </summary>
        void Awake()
        {
            int count = membersTransform.Length;
            _membersInfo = new TeamMemberInfo[count];
            _membersInfoObject = new GameObject[count];

            _account = Singleton<Account>.instance;
            _supporterManager = Singleton<SupporterManager>.instance;
        }
        #endregion

        #region -- Functions

        /// <summary>
        /// Builds slots for the page view: scaled by _cardScale, drag-scrollable and showing the
        /// non-inventory background.
        /// </summary>
        public void setPageIndex(int index)
        {
            _pageIndex = index;

            setMembersInfo(false);
        }

        public void setScale(float scale)
        {
            _cardScale = scale;
        }

        /// <summary>
        /// Builds slots for the inventory view at a fixed scale with the inventory background.
        /// </summary>
        public void open()
        {
            setMembersInfo(true);
        }

        /// <summary>
        /// Writes another avatar into slot 0 only, with index 0; the other slots keep whatever they
        /// showed.
        /// </summary>
        public void setOtherUserInfo(AvatarBase avatarBase)
        {
            _membersInfo[0].setAvatarCard(avatarBase, 0);
        }

        public void hideSupportersInfo(bool isHide)
        {
			supporters.SetActive(!isHide);
		}

        /// <summary>
        /// This and the next two setters walk every slot, so all slots must already exist or the
        /// loop hits a null entry.
        /// </summary>
        public void setOpenSupporterListAction(TeamMemberInfo.dTeamMemberInfoAction openSupportersList)
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setOpenListAction(openSupportersList);
            }
        }

        public void setRefreshMemberInfoListAction(TeamMemberInfo.dTeamMemberInfoAction refreshList)
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setRefreshListAction(refreshList);
            }
        }

        public void setLoadAvatarDelegate(DialogEquipment.dLoadSelectedAvatar loadSelectedAvatar)
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setLoadAvatarDelegate(loadSelectedAvatar);
            }
        }

        /// <summary>
        /// In normal and raid parties slot 0 is the player's own card and is skipped, so it never
        /// shows the insert arrow; the two total war kinds arm every slot. Any other party type
        /// changes nothing.
        /// </summary>
        public void readyToInsert(Value avatarCode)
        {
            if (PartyDef.isNormalParty(_partyType) || PartyDef.isRaidParty(_partyType))
            {
                for (int i = 1, size = _membersInfo.Length; i < size; ++i)
                {
                    _membersInfo[i].readyToInsert(avatarCode);
                }
            }
            else if (PartyDef.isTotalWarParty(_partyType) || PartyDef.isGuildTotalWarParty(_partyType))
            {
                for (int i = 0, size = _membersInfo.Length; i < size; ++i)
                {
                    _membersInfo[i].readyToInsert(avatarCode);
                }
            }
        }

        #region UpdateParty
        /// <summary>
        /// Refreshes the cards for the given party type without telling SupporterManager to select
        /// a party.
        /// </summary>
        public void updateParty(PartyType partyType)
        {
            _partyType = partyType;

            if (PartyDef.isNormalParty(_partyType))
            {
                updateNormalParty();
            }
            else if (PartyDef.isRaidParty(_partyType))
            {
                updateRaidParty();
            }
            else if (PartyDef.isTotalWarParty(_partyType))
            {
                updateTotalWarParty();
            }
            else if (PartyDef.isGuildTotalWarParty(_partyType))
            {
                updateGuildTotalWarParty();
            }
        }

        // 선택
        public void selectParty(PartyType partyType)
        {
            // Same dispatch as updateParty, except that for the two total war kinds the party is
            // also marked selected in SupporterManager after the cards are filled.
            _partyType = partyType;

            if (PartyDef.isNormalParty(_partyType))
            {
                updateNormalParty();
            }
            else if (PartyDef.isRaidParty(_partyType))
            {
                updateRaidParty();
            }
            else if (PartyDef.isTotalWarParty(_partyType))
            {
                selectTotalWarParty();
            }
            else if (PartyDef.isGuildTotalWarParty(_partyType))
            {
                selectGuildTotalWarParty();
            }
        }

        /// <summary>
        /// Reads the current normal party from SupporterManager for the levels; slot 0 gets the
        /// active avatar and supporter i goes to slot i + 1, skipping slots that are null or past
        /// the end of the array.
        /// </summary>
        public void updateMembersLevel()
        {
            if (null != _membersInfo[0])
            {
                _membersInfo[0].updateAvatarLevel(_account.activeAvatar);
            }

            NormalParty currentParty = _supporterManager.getCurrentNormalParty();
            Supporter[] supporters = currentParty.getMembers();

            int count = _membersInfo.Length;
            for (int i = 0, size = supporters.Length; i < size; ++i)
            {
                if (i + 1 < count && null != _membersInfo[i + 1])
                {
                    _membersInfo[i + 1].updateAvatarLevel(supporters[i]);
                }
            }
        }

        /// <summary>
        /// Pushes the party type to every slot, then updates supporter state with the same slot
        /// mapping as the fill methods: shifted by one for normal and raid, direct for the two
        /// total war kinds.
        /// </summary>
        public void updateMembersState(PartyType partyType)
        {
            for (int i = 0, count = _membersInfo.Length; i < count; ++i)
            {
                _membersInfo[i].setPartyType(partyType);
            }

            int count2 = _membersInfo.Length;

            if (PartyDef.isNormalParty(partyType))
            {
                NormalParty normalParty = _supporterManager.getNormalParty(partyType);
                Supporter[] supporters = normalParty.getMembers();

                for (int i = 0, size = supporters.Length; i < size; ++i)
                {
                    if (i + 1 < count2 )
                    {
                        _membersInfo[i + 1].updateSupporterState(supporters[i]);
                    }
                }
            }
            else if (PartyDef.isRaidParty(partyType))
            {
                RaidParty raidParty = _supporterManager.getRaidParty(partyType);
                Supporter[] supporters = raidParty.getMembers();

                for (int i = 0, size = supporters.Length; i < size; ++i)
                {
                    if (i + 1 < count2)
                    {
                        _membersInfo[i + 1].updateSupporterState(supporters[i]);
                    }
                }
            }
            else if (PartyDef.isTotalWarParty(partyType))
            {
                RaidParty totalWarParty = _supporterManager.getTotalWarParty(partyType);
                Supporter[] supporters = totalWarParty.getMembers();

                for (int i = 0, size = supporters.Length; i < size; ++i)
                {
                    if (i < count2)
                    {
                        _membersInfo[i].updateSupporterState(supporters[i]);
                    }
                }
            }
            else if (PartyDef.isGuildTotalWarParty(partyType))
            {
                RaidParty totalWarParty = _supporterManager.getGuildTotalWarParty(partyType);
                Supporter[] supporters = totalWarParty.getMembers();

                for (int i = 0, size = supporters.Length; i < size; ++i)
                {
                    if (i < count2)
                    {
                        _membersInfo[i].updateSupporterState(supporters[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Focuses exactly the slots whose code equals avatarCode and clears focus on the rest; if
        /// the same code sits in two slots, both are focused.
        /// </summary>
        public void focusAvatar(Value avatarCode)
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].focusAvatar(_membersInfo[i].avatarCode == avatarCode );
            }
        }
        #endregion

        // 일반 파티
        void updateNormalParty()
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setPartyType(_partyType);
            }

            int count = _membersInfo.Length;

            _membersInfo[0].setAvatarCard(_account.activeAvatar, 0);
            NormalParty normalParty = _supporterManager.getNormalParty(_partyType);
            Supporter[] supporters = normalParty.getMembers();
            // Example with four slots and three supporters: slot 0 gets the active avatar and
            // supporters 0 to 2 land in slots 1 to 3; a fourth supporter would be dropped because
            // 3 + 1 < 4 fails. Slots past the end of the supporter array are left untouched, and a
            // null entry closes that slot's card through setAvatarCard.
            for (int i = 0, size = supporters.Length; i < size; ++i)
            {
                if(i + 1 < count)
                {
                    _membersInfo[i + 1].setAvatarCard(supporters[i], i + 1);
                }
            }
        }

        // 레이드 파티
        void updateRaidParty()
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setPartyType(_partyType);
            }

            int count = _membersInfo.Length;

            // Same mapping as the normal party, with members taken from the raid party.
            _membersInfo[0].setAvatarCard(_account.activeAvatar, 0);
            RaidParty raidParty = _supporterManager.getRaidParty(_partyType);
            Supporter[] supporters = raidParty.getMembers();
            for (int i = 0, size = supporters.Length; i < size; ++i)
            {
                if(i + 1 < count)
                {
                    _membersInfo[i + 1].setAvatarCard(supporters[i], i + 1);
                }
            }
        }

        void updateTotalWarParty()
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setPartyType(_partyType);
            }

            int count = _membersInfo.Length;
  
            // Total war parties have no player card, so supporter i goes straight to slot i with
            // index i.
            RaidParty totalWarParty = _supporterManager.getTotalWarParty(_partyType);
            Supporter[] supporters = totalWarParty.getMembers();
            for (int i = 0, size = supporters.Length; i < size; ++i)
            {
                if(i < count)
                {
                    _membersInfo[i].setAvatarCard(supporters[i], i);
                }
            }
        }

        void selectTotalWarParty()
        {
            updateTotalWarParty();
            // The selection is recorded only after the cards are filled from _partyType.
            _supporterManager.selectTotalWarParty(_partyType);
        }

        void updateGuildTotalWarParty()
        {
            for (int i = 0, size = _membersInfo.Length; i < size; ++i)
            {
                _membersInfo[i].setPartyType(_partyType);
            }

            int count = _membersInfo.Length;

            // Guild total war uses the same direct slot mapping as total war.
            RaidParty totalWarParty = _supporterManager.getGuildTotalWarParty(_partyType);
            Supporter[] supporters = totalWarParty.getMembers();
            for (int i = 0, size = supporters.Length; i < size; ++i)
            {
                if (i < count)
                {
                    _membersInfo[i].setAvatarCard(supporters[i], i);
                }
            }
        }

        void selectGuildTotalWarParty()
        {
            updateGuildTotalWarParty();
            _supporterManager.selectGuildTotalWarParty(_partyType);
        }

        /// <summary>
        /// Builds or re-activates each slot's TeamMemberBase object under its transform. A slot
        /// built for the first time is scaled, given its background and, outside the inventory,
        /// drag scrolling. The loop stops at the first slot whose object already existed, so scale
        /// and background are set only when slots are first created, and later calls to open or
        /// setPageIndex leave them as they were.
        /// </summary>
        void setMembersInfo(bool isInventory)
        {
            for (int i = 0, size = membersTransform.Length; i < size; ++i)
            {
                bool isFirstOpen = (null == _membersInfoObject[i]);
                _membersInfo[i] = GUIObject.activate<TeamMemberInfo>(ref _membersInfoObject[i], "TeamMemberBase", membersTransform[i]);
                if(! isFirstOpen)
                {
                    break;
                }

                if (isInventory)
                {
                    // The inventory scale does not use _cardScale.
                    _membersInfo[i].setScale(0.62f);
                }
                else
                {
                    _membersInfo[i].setScale(1f * _cardScale);
                    _membersInfo[i].addDragScrollView();
                }

                _membersInfo[i].selectBG(isInventory);
            }
        }
        #endregion
    }
}
