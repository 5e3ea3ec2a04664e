/*
 * Fills a popup with the active avatar's level, job, name, battle power, role and illustration,
 * and with the representative supporter's card, level, grade and buff, switching between an avatar
 * tab and a supporter tab. Enabling it only selects the avatar tab and syncs the Facebook
 * portrait; the labels are filled when a caller runs updateCurrentInfo. While enabled it listens
 * for FacebookService profile-image changes. Disabling it unsubscribes and, when a login is
 * active, saves the toggle.
 */
using EasyMobile;
using UnityEngine;

namespace Pelteto
{
    using UnityEngine.EventSystems;

    public class AccountInfoPopup : MonoBehaviour 
    {
        /// <summary>
        /// Holds every label, sprite and tab object this popup writes to; all methods dereference
        /// it without a null check.
        /// </summary>
        [SerializeField]
        GUICurrentAvatarInfo guiLinks = null;
        [SerializeField]
        Transform _avatarCardTransform;
        [SerializeField]
        UIToggle[] _tabs;

        /// <summary>
        /// Cached supporter card; _avatarCardObject is passed by reference to GUIObject.activate so
        /// the same object can be reused between refreshes.
        /// </summary>
        AvatarCard _avatarCard;
        GameObject _avatarCardObject;

        void OnEnable()
        {
            //open deault avatar tab
            gevShowPlayerAvatar();

            // The handler is applied once right after subscribing so the portrait reflects the
            // current toggle without waiting for a change event.
            FacebookService.OnChangeProfileImage += OnChangeEventFacebookProfileImage;
            OnChangeEventFacebookProfileImage(MonoSingleton<FacebookService>.instance.IsProfileImageToggle);
        }
        void OnDisable()
        {
            FacebookService.OnChangeProfileImage -= OnChangeEventFacebookProfileImage;

            // The toggle is persisted only while a login is active; otherwise this class does not
            // save changes made here.
            if (MonoSingleton<FacebookService>.instance.IsLogginIn)
            {
                MonoSingleton<FacebookService>.instance.SaveProfileImageToggle();
            }
        }
        public void updateCurrentInfo()
        {
            Avatar avatar = Singleton<Account>.instance.activeAvatar;
            // Stats are refreshed before the level and battle power below are read from the
            // avatar.
            avatar.updateStats();

            PlayerTemplate template = avatar.playerTemplate;

            // For example, level 12 produces "Lv12 " followed by the localized name of the
            // avatar's data code.
            guiLinks.levelAndJob.text = string.Format("Lv{0} {1}", avatar.currentLevel, L10n.getDataCodeName(avatar.dataCode));

            guiLinks.avatarName.text = avatar.name;
            guiLinks.combatPower.text = string.Format("{0} {1}", L10n.getText("txt_ui_battlepower"), L10n.toIntString(MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(avatar)));
            guiLinks.typeIcon.spriteName = ContentHelper.Supporter.getMarkByType(template.roleType);
            guiLinks.typeName.text = string.Format("{0} {1}", SubRoleType.getString(template.subRoleType), RoleType.getString(template.roleType));
            guiLinks.avatarIllust.mainTexture = MonoSingleton<ResourceManager>.instance.loadTalkTexture(avatar.dialogPortraitName);
            guiLinks.avatarPortraitFB.avatarPortrait.spriteName = Singleton<Account>.instance.activeAvatar.portaitName;

            updateRepresentativeSupporterInfo();
        }

        void updateRepresentativeSupporterInfo()
        {
            Supporter supporter = Singleton<Account>.instance.representativeSupporter;
            // With no representative supporter only the level/name and buff labels are blanked;
            // the card and grade widgets keep whatever they showed before.
            if (supporter == null)
            {
                guiLinks.supporterLevelName.text = string.Empty;
                guiLinks.representativeBuff.text = string.Empty;
                return;
            }

            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", _avatarCardTransform);
            
            _avatarCard.setAvatarCard(supporter, false, PartyType.None, true);

            guiLinks.supporterLevelName.text = string.Format("Lv{0} {1}", supporter.currentLevel, supporter.name);
            guiLinks.supporterGradeStar.setGrade(25, supporter.groupIndex, false);
            guiLinks.supporterGradeLabel.text = NpcCode.getGradeText(supporter.groupIndex);
            guiLinks.representativeBuff.text = string.Format( L10n.getText("txt_ui_buff_representative_supporter_1"), Singleton<Account>.instance.getRepresentativeSupporterBonus());
        }

        void OnChangeEventFacebookProfileImage(bool isOn)
        {
            MonoSingleton<FacebookService>.instance.OnChangeFacebookProfileImage(guiLinks.avatarPortraitFB, isOn);
        }

        public void gevShowPlayerAvatar()
        {
            guiLinks.avatarTab.SetActive(true);
            guiLinks.supporterTab.SetActive(false);
            // Each tab entry may be null and is then skipped, but the array needs at least two
            // slots.
            if (null != _tabs[0])
            {
                _tabs[0].Set(true, true);
            }
            if (null != _tabs[1])
            {
                _tabs[1].Set(false, true);
            }
        }

        public void gevShowRepresentativeSupporter()
        {
            guiLinks.avatarTab.SetActive(false);
            guiLinks.supporterTab.SetActive(true);
            if (null != _tabs[0])
            {
                _tabs[0].Set(false, true);
            }
            if (null != _tabs[1])
            {
                _tabs[1].Set(true, true);
            }
        }

        public void gevChangePlayAvatar()
        {
            MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect);
        }

        public void gevChangeRepresentativeSupporter()
        {
            MonoSingleton<DialogMenuManager>.instance.openSupporter(Singleton<SupporterManager>.instance.selectedNormalPartyType);
        }

        public void gevClose()
        {
            // Deactivating triggers OnDisable, which unsubscribes from the Facebook event and may
            // save the toggle.
            gameObject.SetActive(false);
        }
    }
}
