using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The settings popup with its game and account tabs; closing hides it so the menu can show it
    /// again. The game tab holds the sound toggles, the push options and the language list, the
    /// account tab the account's id, the coupon popup, the account info popup and the logout.
    /// </summary>
    public class SettingsController : MonoBehaviour
    {
        [SerializeField]
        private UIToggle gameTab;
        [SerializeField]
        private UIToggle accountTab;
        [SerializeField]
        private UIToggle bgmToggle;
        [SerializeField]
        private UIToggle sfxToggle;
        [SerializeField]
        private UIPopupList languagePopupList;
        [SerializeField]
        private UILabel accountIdLabel;
        /// <summary>
        /// One push option toggle per NotificationType, in its order.
        /// </summary>
        [SerializeField]
        private UIToggle[] pushToggles;

        private GameObject _couponObject;
        private GameObject _accountInfoObject;

        public void initialize(bool openAccountFirst)
        {
            gameObject.SetActive(true);
            gameTab.value = !openAccountFirst;
            accountTab.value = openAccountFirst;
            bgmToggle.value = AudioManager.isBgmOn();
            sfxToggle.value = AudioManager.isSfxOn();
            languagePopupList.value = Settings.currentLanguage;
            for (int i = 0; i < pushToggles.Length; i++)
            {
                pushToggles[i].value = MonoSingleton<NotificationService>.instance.getSettingNotification((NotificationType)i);
            }
            accountIdLabel.text = string.Format("{0} {1}", L10n.getText("txt_ui_setting_account_id"), (ulong)Singleton<Account>.instance.id);
        }

        /// <summary>
        /// Each sound button turns its sound on or off, and its toggle shows the new state.
        /// </summary>
        public void gevBgm()
        {
            AudioManager.setBgm(!AudioManager.isBgmOn());
            bgmToggle.value = AudioManager.isBgmOn();
        }

        public void gevSfx()
        {
            AudioManager.setSfx(!AudioManager.isSfxOn());
            sfxToggle.value = AudioManager.isSfxOn();
        }

        /// <summary>
        /// A push option's button turns that kind of notification on or off.
        /// </summary>
        public void gevPush(NotificationType type)
        {
            NotificationService notifications = MonoSingleton<NotificationService>.instance;
            notifications.setSettingNotification(type, !notifications.getSettingNotification(type));
            pushToggles[(int)type].value = notifications.getSettingNotification(type);
        }

        /// <summary>
        /// A new language reloads the data tables at once, so nothing reads them half loaded, and the
        /// popup shows itself again in it.
        /// </summary>
        public void gevLanguageChanged()
        {
            if (!Settings.setLanguage(languagePopupList.value))
            {
                return;
            }

            DataTableLoader loader = Singleton<DataTableLoader>.instance;
            loader.unloadAll();
            loader.loadAll();
            initialize(accountTab.value);
        }

        public void gevCoupon()
        {
            GUIObject.activate<SettingsCouponPopup>(ref _couponObject, "SettingsCouponPopup", transform).openCouponPopup();
        }

        public void gevAccountInfo()
        {
            GUIObject.activate<AccountInfoPopup>(ref _accountInfoObject, "AccountInfoPopup", transform).updateCurrentInfo();
        }

        /// <summary>
        /// Asks first; a "no" leaves the popup open.
        /// </summary>
        public void gevLogout()
        {
            MonoSingleton<GameManager>.instance.logoutWithPrompt(() => {});
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
