/*
 * One team slot that shows a member card, highlights itself during drags, and writes drop results
 * into SupporterManager's party data. TeamInfoView gives each slot its party type, index and list
 * delegates. registMember routes a dropped code to the handler for the current party type, which
 * checks the slot, applies the change, plays an equip or take-off sound and runs the refresh
 * delegate. Normal and raid parties keep index 0 for the player, so their party slot is index
 * minus one; total war kinds use the index as is.
 */
using UnityEngine;
using Value = Pelteto.DataCode.Value;

namespace Pelteto
{
    public class TeamMemberInfo : MonoBehaviour
    {
        #region -- Variables

        [SerializeField]
        GameObject selectArrow;

        [SerializeField]
        GameObject selectedBorders;

        [SerializeField]
        UIToggle toggleBtn;

        [SerializeField]
        Transform scaler;

        [SerializeField]
        GameObject plusIcon;

        [SerializeField]
        GameObject humanIcon;

        /// <summary>
        /// Overwritten by setPartyType, and decides how registMember dispatches.
        /// </summary>
        [SerializeField]
        PartyType _currentPartyType;

        /// <summary>
        /// Card object spawned by openCard and reused; closeCard hides it without dropping the
        /// reference.
        /// </summary>
        GameObject _teamMemeberDragDropItemObject;
        TeamMemberDragDropItem _teamMemberDragDropItem;

        public delegate void dTeamMemberInfoAction();
        dTeamMemberInfoAction _openList;
        dTeamMemberInfoAction _refreshList;

        DialogEquipment.dLoadSelectedAvatar _loadSelectedAvatar;

        /// <summary>
        /// Display position of the slot; the register methods turn it into the party slot.
        /// </summary>
        [SerializeField]
        int _index = 0;

        /// <summary>
        /// Code of the shown avatar, or Value.Invalid when empty; registMember overwrites it before
        /// any check runs.
        /// </summary>
        Value _avatarCode;

        UIDragScrollView _dragScrollView;

        /// <summary>
        /// Must be assigned before registMember runs with the SupporterExpChange type.
        /// </summary>
        public DialogPartyManagement partyManagement;

        #endregion

        #region -- Properties

        public int index
        {
            get { return _index; }
        }

        public Value avatarCode
        {
            get { return _avatarCode; }
        }

        #endregion

        #region -- Super Methods

        /// <summary>
        /// The insert arrow starts hidden until activateArrow shows it.
        /// </summary>
        void Awake()
        {
            selectArrow.SetActive(false);
        }
        #endregion

        #region -- Functions

        public void setPartyType(PartyType partyType)
        {
            _currentPartyType = partyType;
        }

        public void setOpenListAction(dTeamMemberInfoAction openListAction)
        {
            _openList = openListAction;
        }

        public void setRefreshListAction(dTeamMemberInfoAction refreshListAction)
        {
            _refreshList = refreshListAction;
        }

        public void setLoadAvatarDelegate(DialogEquipment.dLoadSelectedAvatar loadSelectedAvatar)
        {
            _loadSelectedAvatar = loadSelectedAvatar;
        }

        /// <summary>
        /// Always hides the arrow and records the index; a null avatar empties the slot by hiding
        /// the card and storing Value.Invalid.
        /// </summary>
        public void setAvatarCard(AvatarBase avatarBase, int index)
        {
            activateArrow(false);

            _index = index;
            if (avatarBase == null)
            {
                closeCard();
                _avatarCode = Value.Invalid;
                return;
            }

            
            openCard(avatarBase);
            _avatarCode = avatarBase.dataCode;
        }

        /// <summary>
        /// Same round-up resize as the drag card: 200 by 300 at 0.62 gives 124 by 186. Each call
        /// compounds the widget size, so TeamInfoView calls it only when a slot is first built.
        /// </summary>
        public void setScale(float scale)
        {
            scaler.localScale = new Vector3(scale, scale, 1f);

            var uiWidget = base.gameObject.GetComponent<UIWidget>();

            uiWidget.width = Mathf.CeilToInt(uiWidget.width * scale);
            uiWidget.height = Mathf.CeilToInt(uiWidget.height * scale);
        }

        /// <summary>
        /// Inventory slots show the plus icon and page slots the human icon; exactly one of the two
        /// is active.
        /// </summary>
        public void selectBG(bool isInventory)
        {
            plusIcon.SetActive(isInventory);
            humanIcon.SetActive(!isInventory);
        }

        /// <summary>
        /// Reuses an existing UIDragScrollView, so repeated calls do not add a second component.
        /// </summary>
        public void addDragScrollView()
        {
            _dragScrollView = base.gameObject.GetComponent<UIDragScrollView>();
            if(null == _dragScrollView)
            {
                _dragScrollView = base.gameObject.AddComponent<UIDragScrollView>();
            }
        }

        public void activateArrow(bool isSelectFromList)
        {
            selectArrow.SetActive(isSelectFromList);
        }

        public void setToggle(bool state)
        {
            toggleBtn.Set(state, true);
        }

        /// <summary>
        /// Shows the arrow only for a valid code and clears any drag highlight.
        /// </summary>
        public void readyToInsert(Value avatarCode)
        {
            activateArrow(DataCode.isValid(avatarCode));
            setToggle(false);
        }

        // 일반
        public void setNormalPartyMember(int slot, Value npcCode)
        {
            // Here a code of 0 counts as removal and picks the take-off sound; the total war
            // handlers use DataCode.isValid instead.
            Singleton<SupporterManager>.instance.updateNormalParty(slot, npcCode);

            if(0 == (int)npcCode)
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
            }
            else
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            }

            if (null != _refreshList)
            {
                _refreshList();
            }
        }

        // 레이드
        public void setRaidPartyMember(int slot, Value npcCode)
        {
            Singleton<SupporterManager>.instance.updateRaidParty(slot, npcCode);

            if (0 == (int)npcCode)
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
            }
            else
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            }

            if (null != _refreshList)
            {
                _refreshList();
            }
        }

        // 팀전
        public void setTotalWarPartyMember(int slot, Value npcCode)
        {
            // The code goes through removeTotalWarPartyMember before the slot is written, and the
            // write targets the manager's selected total war party type rather than
            // _currentPartyType.
            SupporterManager supporterMgmt = Singleton<SupporterManager>.instance;
            supporterMgmt.removeTotalWarPartyMember(npcCode);

            supporterMgmt.updateTotalWarParty(supporterMgmt.selectedTotalWarPartyType, slot, npcCode);

            if (!DataCode.isValid(npcCode))
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
            }
            else
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            }

            if (null != _refreshList)
            {
                _refreshList();
            }
        }

        // 문파
        public void setGuildTotalWarPartyMember(int slot, Value npcCode)
        {
            // Same order as total war, against the guild total war party the manager has selected.
            SupporterManager supporterMgmt = Singleton<SupporterManager>.instance;
            supporterMgmt.removeGuildTotalWarPartyMember(npcCode);

            supporterMgmt.updateGuildTotalWarParty(supporterMgmt.selectedGuildTotalWarPartyType, slot, npcCode);

            if (!DataCode.isValid(npcCode))
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Take Off_001");
            }
            else
            {
                MonoSingleton<AudioManager>.instance.playEffectSound("UI_Equip_001");
            }

            if (null != _refreshList)
            {
                _refreshList();
            }
        }

        /// <summary>
        /// The code is stored before dispatch and is what the register methods read. A party type
        /// matching none of the branches stores the code and does nothing else.
        /// </summary>
        public void registMember(Value supporterCode)
        {
            _avatarCode = supporterCode;
            if(PartyDef.isNormalParty(_currentPartyType))
            {
                registSupporter();
            }
            else if (PartyDef.isRaidParty(_currentPartyType))
            {
                registRaidParty();
            }
            else if (PartyDef.isTotalWarParty(_currentPartyType))
            {
                registTotalWarParty();
            }
            else if (PartyDef.isGuildTotalWarParty(_currentPartyType))
            {
                registGuildTotalWarParty();
            }
            else if (_currentPartyType == PartyType.SupporterExpChange)
            {
                // Looks the supporter up in Account, shows it in this slot, then calls
                // checkExpChangeSameCard with this slot's index; a null lookup result closes the
                // card.
                Supporter supporter = Singleton<Account>.instance.getSupporter(supporterCode);
                setAvatarCard(supporter, _index);
                partyManagement.checkExpChangeSameCard(_index);
            }
        }

        /// <summary>
        /// Calls the delegate without a null check, so setLoadAvatarDelegate must have run first.
        /// </summary>
        public void loadSelectedAvatar()
        {
            _loadSelectedAvatar(_avatarCode);
        }

        /// <summary>
        /// Forwards only when a card exists; Unity's null test also treats a destroyed card as
        /// missing.
        /// </summary>
        public void updateAvatarLevel(AvatarBase avatarBase)
        {
            if (null == _teamMemberDragDropItem)
            {
                return;
            }

            _teamMemberDragDropItem.updateAvatarLevel(avatarBase);
        }

        public void updateSupporterState(AvatarBase avatarBase)
        {
            if (null == _teamMemberDragDropItem || avatarBase == null)
            {
                return;
            }

            _teamMemberDragDropItem.updateSupporterState(avatarBase);
        }

        public void focusAvatar(bool state)
        {
            if(null != _teamMemberDragDropItem)
            {
                _teamMemberDragDropItem.focusAvatar(state);
            }
        }

        // 장착 중인 동료 카드 setAvatarCard(null, _index); 를 통해 카드 제거
        public void resetAvatar()
        {
            // Empties the slot while keeping its index.
            setAvatarCard(null, _index);
        }

        void openCard(AvatarBase avatarBase)
        {
            // Created under this slot's own transform and given the slot's current scale and party
            // type, so the card follows an earlier setScale.
            _teamMemberDragDropItem = GUIObject.activate<TeamMemberDragDropItem>(ref _teamMemeberDragDropItemObject, "TeamMemberDragDropItem",
                transform);

            _teamMemberDragDropItem.setAvatarCard(avatarBase, this,  scaler.localScale.x, _currentPartyType);
        }

        /// <summary>
        /// Hides the card object but keeps both references, so later level and state updates still
        /// reach the hidden card.
        /// </summary>
        void closeCard()
        {
            if(null != _teamMemberDragDropItem)
            {
                _teamMemeberDragDropItemObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each position check returns true when the party slot is empty or holds a different code.
        /// It returns false when there is no current party or the same code is already there, so
        /// dropping a supporter back onto its own slot changes nothing.
        /// </summary>
        bool isValidNormalPartyPosition(int slot, Value value)
        {
            NormalParty party = Singleton<SupporterManager>.instance.getCurrentNormalParty();
            if(party == null)
            {
                return false;
            }

            Supporter target = party.getMember(slot);

            if (target == null || value != target.dataCode)
            {
                return true;
            }

            return false;
        }

        bool isValidRaidPartyPosition(int slot, Value value)
        {
            RaidParty party = Singleton<SupporterManager>.instance.getCurrentRaidParty();
            if(party == null)
            {
                return false;
            }

            Supporter target = party.getMember(slot);

            if (target == null || value != target.dataCode)
            {
                return true;
            }

            return false;
        }

        bool isValidTotalWarPartyPosition(int slot, Value value)
        {
            RaidParty party = Singleton<SupporterManager>.instance.getCurrentTotalWarParty();

            if(party == null)
            {
                return false;
            }

            Supporter target = party.getMember(slot);

            if (target == null || value != target.dataCode)
            {
                return true;
            }

            return false;
        }

        bool isValidGuildTotalWarPartyPosition(int slot, Value value)
        {
            RaidParty party = Singleton<SupporterManager>.instance.getCurrentGuildTotalWarParty();

            if (party == null)
            {
                return false;
            }

            Supporter target = party.getMember(slot);

            if (target == null || value != target.dataCode)
            {
                return true;
            }

            return false;
        }

        void registSupporter()
        {
            // Index 0 is the player's card, so display index 2 maps to party slot 1.
            if (!isValidNormalPartyPosition(_index - 1, _avatarCode))
            {
                return;
            }

            setNormalPartyMember(_index - 1, _avatarCode);
        }

        void registRaidParty()
        {
            if (!isValidRaidPartyPosition(_index - 1, _avatarCode))
            {
                return;
            }

            setRaidPartyMember(_index - 1, _avatarCode);
        }

        void registTotalWarParty()
        {
            // Total war slots have no player card, so the index is the party slot.
            if (!isValidTotalWarPartyPosition(_index, _avatarCode))
            {
                return;
            }

            setTotalWarPartyMember(_index, _avatarCode);
        }

        void registGuildTotalWarParty()
        {
            if (!isValidGuildTotalWarPartyPosition(_index, _avatarCode))
            {
                return;
            }

            setGuildTotalWarPartyMember(_index, _avatarCode);
        }

        /// <summary>
        /// Does nothing if no open-list delegate was set.
        /// </summary>
        public void gevSelectTeamMember()
        {
            if (null != _openList)
            {
                _openList();
            }
        }
        #endregion
    }
}
