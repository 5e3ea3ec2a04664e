/*
 * Fills a character detail panel from an AvatarBase, branching on isPlayer: players get job,
 * weapon and neutral element data plus the skill view, and supporters get grade, element and
 * weapon-use data plus the evolution view. Both paths then write shared stats such as battle
 * power, experience and attack and defense values. setDialogEquipment must come before
 * gevOpenExpPotionDialog, which uses the stored dialog. The gev methods toggle the expanded info
 * panel and a description popup, and closing the panel also closes the popup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// 캐릭터 상세 정보 view.
    /// </summary>
    public class CharacterStatusView : MonoBehaviour 
    {
        /// <summary>
        /// Holds the labels, sprites and flags that the set methods write into.
        /// </summary>
        [SerializeField]
        private CharacterStatusUI characterStatusUI;

        [SerializeField]
        private GameObject fullInfo;

        [SerializeField]
        private GameObject fullInfoButton;

        [SerializeField]
        private GUIharacterAbilityDesc descPopup;

        [SerializeField]
        private PlayerSkillInfoView _playerSkillInfoView;

        [SerializeField]
        private SupporterEvolView _supporterEvolView;

        /// <summary>
        /// Shown or hidden once in Awake from PropertyTable.enableThirdSkill; the array may be
        /// unassigned, but each element it holds must be set.
        /// </summary>
        [SerializeField]
        private GameObject[] hideThirdSkillObject;

        private DialogEquipment _dialogEquipment;
        /// <summary>
        /// The description text and its collider size are set up on the first status refresh and
        /// then left alone.
        /// </summary>
        private bool appliedDesc = false;

        /// <summary>
        /// Serializable so the popup's root and label can be assigned in the inspector.
        /// </summary>
        [System.Serializable]
        private struct GUIharacterAbilityDesc
        {
            public GameObject rootObject;
            public UILabel description;
        }
		
		private void Awake()
		{
		    if(hideThirdSkillObject != null)
            {
                for(int index = 0; index < hideThirdSkillObject.Length; index++)
                {
                    hideThirdSkillObject[index].SetActive(PropertyTable.enableThirdSkill);
                }
            }
		}


        /// <summary>
        /// 현재 아바타에 따른 스테이터스 세팅.
        /// </summary>
        public void setCurrentAvatar(AvatarBase avatarBase)
        {
            // Anything that is not a player is treated as a supporter; the status labels are
            // filled before the matching detail view opens.
            bool isNpc = !avatarBase.isPlayer;
            setStatus(avatarBase, isNpc);

            // Exactly one of the two detail views is active at a time.
            _playerSkillInfoView.gameObject.SetActive(!isNpc);
            _supporterEvolView.gameObject.SetActive(isNpc);

            if (isNpc)
            {
                _supporterEvolView.openSupporterInfo(avatarBase);
            }
            else
            {
                _playerSkillInfoView.openPlayerInfo(avatarBase);
            }


            // Both labels use the same localized format, with 1 and 2 filling its placeholder.
            characterStatusUI.jobChange1.text = string.Format(L10n.getText("txt_ui_status_job_change"), 1);
            characterStatusUI.jobChange2.text = string.Format(L10n.getText("txt_ui_status_job_change"), 2);
        }

        public void setDialogEquipment(DialogEquipment dialogEquipment)
        {
            _playerSkillInfoView.setDialogEquipment(dialogEquipment);
            _supporterEvolView.setDialogEquipment(dialogEquipment);
            // Both views get the dialog, and it is kept here for the experience potion button.
            _dialogEquipment = dialogEquipment;
        }

         /// <summary>
        /// GUI용 call
        /// </summary>
        public void hideFullInfo()
        {
            fullInfo.SetActive(false);
            fullInfoButton.SetActive(true);

            // Collapsing the panel also closes its description popup so it is not left open over
            // hidden content.
            gevCloseDescription();
        }

        #region public

        private void setStatus(AvatarBase avatarBase, bool isNpc)
        {
            if (isNpc)
            {
                // npc
                setNpcStatus(avatarBase);
            }
            else
            {
                // Only players have a job-change flag; shared stats are written last for both
                // kinds.
                setPlayerStatus(avatarBase);
                updateNewFlagJobChange(avatarBase);
            }

            setCommonStatus(avatarBase);
        }


        /// <summary>
        /// 보여지는 스탯 레이블 셋팅.
        /// </summary>
        private void setCommonStatus(AvatarBase avatarBase)
        {
            characterStatusUI.battlePower.text = L10n.toIntString(GameManager.instance.getAvatarBaseBattlePower(avatarBase));
            // At the maximum level the label shows "MAX" instead of the experience number, while
            // the bar still uses currentExpRatio.
            characterStatusUI.expLabel.text = avatarBase.currentLevel == PropertyTable.maxAvatarLevel ? "MAX" : L10n.toIntString(avatarBase.currentExperience);
            characterStatusUI.expProgressBar.value = avatarBase.currentExpRatio;
            characterStatusUI.hpLabelValue.text = L10n.toIntString(avatarBase.avatarStats.maxHp);

            characterStatusUI.physicalAttackValue.text = L10n.toIntString(avatarBase.avatarStats.physicalAp);
            characterStatusUI.magicalAttackValue.text = L10n.toIntString(avatarBase.avatarStats.magicAp);
            characterStatusUI.defenceValue.text = L10n.toIntString(avatarBase.avatarStats.defense);


            // Computed once and passed to all four ability helpers so they format the same bonus
            // values.
            BaseStats increasedStats = avatarBase.avatarStats.increasedStats();
            ContentHelper.Avatar.getTextBasicAbility(avatarBase.avatarStats, increasedStats, characterStatusUI.characterBasicAbility);
            ContentHelper.Avatar.getTextAttackAbility(avatarBase.avatarStats, increasedStats, characterStatusUI.characterAttackAbility);
            ContentHelper.Avatar.getTextDefenceAbility(avatarBase.avatarStats, increasedStats, characterStatusUI.characterDefenceAbility);
            characterStatusUI.characterEtcAbility.text = ContentHelper.Avatar.getTextEtcAbility(avatarBase.avatarStats, increasedStats);

            if (!appliedDesc)
            {
                appliedDesc = true;
                UILabel desLabel = descPopup.description;
                desLabel.text = L10n.getText("txt_ui_character_status_description");
                BoxCollider boxCollider = desLabel.GetComponent<BoxCollider>();

                if (null != boxCollider)
                {
                    // Sizes the label's BoxCollider to the text. A 200×100 label gets size (200,
                    // 100) and center (100, −50), so the box reaches right and down from the
                    // label's origin and keeps its z size and z center.
                    boxCollider.size = new Vector3(desLabel.width, desLabel.height, boxCollider.size.z);
                    boxCollider.center = new Vector3(desLabel.width / 2.0f, -desLabel.height / 2.0f, boxCollider.center.z);
                }
            }
        }


        private void setPlayerStatus(AvatarBase avatarBase)
        {
            // The cast assumes any avatar with isPlayer set is an Avatar; setCurrentAvatar sends
            // only those here.
            Avatar avatar = avatarBase as Avatar;
            PlayerTemplate playerTemplate = avatar.playerTemplate;

            characterStatusUI.playerJobNameLabel.gameObject.SetActive(true);
            characterStatusUI.supporterGradeStar.gameObject.SetActive(false);

            characterStatusUI.playerJobNameLabel.text = L10n.getDataCodeName(playerTemplate.playerCode);
            characterStatusUI.roleSprite.spriteName = ContentHelper.Supporter.getMarkByType(playerTemplate.roleType);
            characterStatusUI.roleLabel.text = string.Format("{0} {1}", SubRoleType.getString(avatar.playerTemplate.subRoleType), RoleType.getString(avatar.playerTemplate.roleType));
            // Players always show the neutral element icon and name.
            characterStatusUI.elementSprite.spriteName = Elements.getIconName(ElementType.neutral);
            characterStatusUI.elementLabel.text = ContentHelper.Etc.getElementName(ElementType.neutral, true);
            characterStatusUI.mainWeapon.text = EquipType.getString(playerTemplate.mainWeaponEquipType);
            characterStatusUI.subWeapon.text = EquipType.getString(playerTemplate.subWeaponEquipType);
        }


        private void setNpcStatus(AvatarBase avatarBase)
        {
            // Reached only when isPlayer is false, and the avatar is taken to be a Supporter.
            Supporter npc = avatarBase as Supporter;
            NpcTemplate npcTemplate = npc.npcTemplate;

            characterStatusUI.playerJobNameLabel.gameObject.SetActive(false);
            characterStatusUI.supporterGradeStar.gameObject.SetActive(true);
            // The star widget shows the supporter's groupIndex; the same index supplies the grade
            // text.
            characterStatusUI.supporterGradeStar.setGrade(25, npc.groupIndex, false);
            characterStatusUI.gradeLabel.text = NpcCode.getGradeText(npc.groupIndex);
            characterStatusUI.roleSprite.spriteName = ContentHelper.Supporter.getMarkByType(npcTemplate.roleType);
            characterStatusUI.roleLabel.text = string.Format("{0} {1}", SubRoleType.getString(npcTemplate.subRoleType), RoleType.getString(npcTemplate.roleType));
            characterStatusUI.elementSprite.spriteName = Elements.getIconName(npcTemplate.elementType);
            characterStatusUI.elementLabel.text = ContentHelper.Etc.getElementName(npcTemplate.elementType, true);
            characterStatusUI.mainWeapon.text = EquipType.getString(npcTemplate.mainWeaponUseType);
            characterStatusUI.subWeapon.text = EquipType.getString(npcTemplate.subWeaponUseType);
        }



        /// <summary>
        /// new flag on off
        /// </summary>
        private void updateNewFlagJobChange(AvatarBase avatarBase)
        {
            GameObject newFlagObject = characterStatusUI.newFlag_JogChange;
            // Hidden first so the flag stays off when the avatar is not a player or the cast
            // fails.
            newFlagObject.SetActive(false);

            if (!avatarBase.isPlayer)
            {
                return;
            }

            Avatar avatar = avatarBase as Avatar;
            if (null == avatar)
            {
                return;
            }

            // Shown only while the avatar can change jobs.
            newFlagObject.SetActive(avatar.isJobChangable);

        }

        // custom script
        /// <summary>
        /// 캐릭터 스테이터스 더보기, 접기.
        /// </summary>
        public void gevToggleFullInfo()
        {
            // The new panel state comes from activeInHierarchy, which is false while any parent is
            // inactive; the button flips from its own state separately.
            bool newFlag = !fullInfo.activeInHierarchy;

            fullInfo.SetActive(newFlag);
            fullInfoButton.SetActive(!fullInfoButton.activeInHierarchy);

            if (!newFlag)
            {
                // Collapsing also closes the description popup.
                gevCloseDescription();
            }
        }

        /// <summary>
        /// 경험치 포션 사용 다이얼로그 오픈.
        /// </summary>
        public void gevOpenExpPotionDialog()
        {
            // Requires setDialogEquipment to have stored a dialog first.
            _dialogEquipment.createDialogExpPotion();
        }

        public void gevOpenDescription()
        {
            descPopup.rootObject.SetActive(true);
        }

        public void gevCloseDescription()
        {
            descPopup.rootObject.SetActive(false);
        }
        #endregion
    }
}
