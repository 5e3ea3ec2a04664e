/*
 * Runs the character screen. createDialogMenu wires the views to each other and to this dialog
 * once. setInventoryMenu is used for the account's own avatars. setOtherUserInfoMenu is used after
 * setOtherUserInfo has been called. Each of these sets up the team view, then calls reloadAvatar
 * and selectInfoTab. reloadAvatar resolves an avatar code to another user's avatar, the active
 * avatar or a supporter, and pushes it into every view. The infoTabs toggles and tabContents
 * objects are switched together, by index.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    /// <summary>
    /// The character screen: the shown avatar in the character slot with its team beside it, and
    /// the info, bag and prefix tabs. It wires its views together and loads whichever avatar a
    /// view asks for; another user's avatar is shown read-only.
    /// </summary>
    public class DialogEquipment : DialogBase
    {
        public delegate void dSelectInfoTab(InfoTabType tabType);
        public delegate void dBattlePowerUpdate();
        public delegate InfoTabType dGetInfoTabType();
        public delegate void dLoadSelectedAvatar(DataCode.Value avatarCode);

        [SerializeField] private CharacterSlot characterSlot;
        [SerializeField] private InventoryController inventoryController;
        [SerializeField] private ToolTipController toolTipController;
        [SerializeField] private CharacterStatusView characterStatusView;
        [SerializeField] private PlayerSkillInfoView playerSkillInfoView;
        [SerializeField] private SupporterEvolView supporterEvolView;
        [SerializeField] private PrefixRankUp prefixRankUp;
        [SerializeField] private PrefixRankUpField prefixRankUpField;
        [SerializeField] private TeamInfoView teamInfoView;
        // Both indexed by InfoTabType, up to Boundary.
        [SerializeField] private UIToggle[] infoTabs;
        [SerializeField] private GameObject[] tabContents;
        [SerializeField] private UILabel battlePowerLabel;

        /// <summary>
        /// Hooks set by whoever opens the dialog; the goTo methods skip openJobChange and openSkill
        /// while they are null.
        /// </summary>
        public Action openJobChange;
        public Action<SkillEditTab, int> openSkill;
        public Action<PartyType> openSupporter;

        private AvatarBase _currentAvatar;
        private PartyType _partyType;
        private InfoTabType _tabType = InfoTabType.DefaultTab;
        /// <summary>
        /// Non-null means another user's avatar is showing; reloadAvatar then treats the screen as
        /// read-only.
        /// </summary>
        private Protocol.OtherUserInfo _otherUserInfo;
        private Avatar _otherAvatar;
        private GameObject _expPotionObject;

        public AvatarBase currentAvatar
        {
            get { return _currentAvatar; }
        }

        public BaseCharacter baseCharacter
        {
            get { return characterSlot.showWindowAvatar.loadedCharacter; }
        }

        public override void createDialogMenu()
        {
            inventoryController.setCharacterSlot(characterSlot);
            inventoryController.setTooltipController(toolTipController);
            inventoryController.setSelectInfoTab(selectInfoTab);
            toolTipController.setTargetPrefixRankup(prefixRankUp);
            characterSlot.setBattlePowerLabel(updateBattlePower);
            // The slot reads the tab through a lambda, so it always sees the current _tabType
            // rather than the value at wiring time.
            characterSlot.setCurrentTabType(() => _tabType);
            characterStatusView.setDialogEquipment(this);
            playerSkillInfoView.setDialogEquipment(this);
            supporterEvolView.setDialogEquipment(this);
            prefixRankUp.setDialogEquipment(this);
            // The base call comes last, so the dialog is hidden only after all the wiring is done.
            base.createDialogMenu();
        }

        public void setInventoryMenu(DataCode.Value avatarCode, PartyType partyType, InfoTabType tabType)
        {
            // Clears any earlier other-user state, so that reloadAvatar does not resolve codes to
            // that user's avatar.
            _otherUserInfo = null;
            _otherAvatar = null;
            _partyType = partyType;
            init(L10n.getText("txt_ui_inventory"), gameObject);

            teamInfoView.open();
            teamInfoView.hideSupportersInfo(false);
            teamInfoView.setLoadAvatarDelegate(reloadAvatar);
            teamInfoView.setOpenSupporterListAction(() => openSupporter(_partyType));
            teamInfoView.setRefreshMemberInfoListAction(refreshTeamInfoView);
            teamInfoView.selectParty(partyType);

            // The avatar is loaded before the tab is chosen, so the bag or prefix tab opens for
            // the new avatar.
            reloadAvatar(avatarCode);
            selectInfoTab(tabType);
        }

        public void setSupporterInfo(DataCode.Value avatarCode, InfoTabType tabType)
        {
            setInventoryMenu(avatarCode, Singleton<SupporterManager>.instance.selectedNormalPartyType, tabType);
        }

        /// <summary>
        /// Must run before setOtherUserInfoMenu, which reads _otherAvatar for the title and the
        /// team view.
        /// </summary>
        public void setOtherUserInfo(Protocol.OtherUserInfo userInfo)
        {
            _otherUserInfo = userInfo;
            _otherAvatar = new Avatar(userInfo);
        }

        /// <summary>
        /// Another user's avatar: only its info tab, no team and no bag.
        /// </summary>
        public void setOtherUserInfoMenu(DataCode.Value playerCode, PartyType partyType, InfoTabType tabType)
        {
            _partyType = partyType;
            init(_otherAvatar.name, gameObject);
            teamInfoView.open();
            teamInfoView.setOtherUserInfo(_otherAvatar);
            teamInfoView.hideSupportersInfo(true);
            reloadAvatar(playerCode);
            // A tab at or past Boundary falls back to InfoTab, so the array indexing in
            // selectInfoTab stays in range.
            selectInfoTab(tabType < InfoTabType.Boundary ? tabType : InfoTabType.InfoTab);
        }

        public void reloadAvatar(DataCode.Value avatarCode)
        {
            Account account = Singleton<Account>.instance;
            // Lookup order: another user's avatar first (only in other-user mode), then the active
            // avatar, then the account's supporters.
            if (_otherUserInfo != null && avatarCode == _otherAvatar.dataCode)
            {
                _currentAvatar = _otherAvatar;
            }
            else if (avatarCode == account.activeAvatar.dataCode)
            {
                _currentAvatar = account.activeAvatar;
            }
            else
            {
                _currentAvatar = account.getSupporter(avatarCode);
            }

            // An unmatched code leaves _currentAvatar null, while the views keep showing whatever
            // they showed before.
            if (_currentAvatar == null)
            {
                return;
            }

            // For another user's avatar the slot is filled read-only and the supporter evolution
            // view stays hidden.
            bool myInfo = _otherUserInfo == null;
            characterSlot.apply(_currentAvatar, myInfo, true);
            inventoryController.setCurrentAvatar(_currentAvatar);
            characterStatusView.setCurrentAvatar(_currentAvatar);
            // Players get the skill view, the account's own supporters get the evolution view, and
            // another user's supporter gets neither.
            playerSkillInfoView.gameObject.SetActive(_currentAvatar.isPlayer);
            supporterEvolView.gameObject.SetActive(!_currentAvatar.isPlayer && myInfo);
            if (_currentAvatar.isPlayer)
            {
                playerSkillInfoView.openPlayerInfo(_currentAvatar);
            }
            else if (myInfo)
            {
                supporterEvolView.openSupporterInfo(_currentAvatar);
            }
            teamInfoView.focusAvatar(avatarCode);
            updateBattlePower();
        }

        public void refreshTeamInfoView()
        {
            teamInfoView.updateParty(_partyType);
            teamInfoView.updateMembersState(_partyType);
        }

        public void updateCharacterSlot()
        {
            characterSlot.updateSlot();
        }

        public void enableCharacterSlotAttachEffect(bool enable)
        {
            characterSlot.enableAttachEffect(enable);
        }

        public PrefixRankUpField openRankUpField()
        {
            prefixRankUpField.gameObject.SetActive(true);
            prefixRankUpField.open(this);
            return prefixRankUpField;
        }

        public void closeRankUpField()
        {
            prefixRankUpField.gameObject.SetActive(false);
            prefixRankUp.closeRankUpField();
            enableCharacterSlotAttachEffect(false);
        }

        public void removeSelectScroll(int index)
        {
            prefixRankUp.removeSelectedScroll(index);
        }

        public void resetPrefixInventory()
        {
            prefixRankUp.refreshPrefixInventory();
        }

        public void createDialogExpPotion()
        {
            // activate creates the potion dialog once and reuses it. When it closes, the current
            // avatar is reloaded by code and the team list is refreshed, so level and battle power
            // update.
            activate<DialogExpPotion>(ref _expPotionObject, "DialogExpPotion", cachedTransform).open(_currentAvatar, () => { reloadAvatar(_currentAvatar.dataCode); refreshTeamInfoView(); });
        }

        public void goToJobChange()
        {
            if (openJobChange != null)
            {
                openJobChange();
            }
        }

        public void goToSkillMenu(SkillEditTab skillEditTab, int index)
        {
            if (openSkill != null)
            {
                openSkill(skillEditTab, index);
            }
        }

        public void helpTutorial_EquipEquipment()
        {
            openHelpPage(Protocol.TutorialCategory.equipEquipment);
        }

        public void helpTutorial_EvolveSupporter()
        {
            openHelpPage(Protocol.TutorialCategory.supporterEvolve);
        }

        public void helpTutorial_PrefixComposition()
        {
            openHelpPage(Protocol.TutorialCategory.prefixComposite);
        }

        /// <summary>
        /// Shows one tab's content; the bag and prefix tabs ask the server for their lists.
        /// </summary>
        public void selectInfoTab(InfoTabType tabType)
        {
            _tabType = tabType;
            // Both arrays must have at least Boundary entries; exactly one toggle and one content
            // object end up on.
            for (int i = 0; i < (int)InfoTabType.Boundary; ++i)
            {
                infoTabs[i].Set(i == (int)tabType);
                tabContents[i].SetActive(i == (int)tabType);
            }

            if (tabType == InfoTabType.BagTab)
            {
                inventoryController.openInventory();
            }
            else if (tabType == InfoTabType.PrefixTab)
            {
                prefixRankUp.openPrefixInventory();
            }
            // The character slot is updated after every tab change, because it reads the current
            // tab through the lambda set in createDialogMenu.
            characterSlot.updateSlot();
        }

        public void gevInfoTab()
        {
            selectInfoTab(InfoTabType.InfoTab);
        }

        public void gevBagTab()
        {
            selectInfoTab(InfoTabType.BagTab);
        }

        public void gevPrefixTab()
        {
            selectInfoTab(InfoTabType.PrefixTab);
        }

        private void updateBattlePower()
        {
            if (_currentAvatar != null)
            {
                // Uses the avatar's base battle power from GameManager, formatted with
                // L10n.toIntString; it is not updated while no avatar is set.
                battlePowerLabel.text = L10n.toIntString(MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(_currentAvatar));
            }
        }
    }
}
