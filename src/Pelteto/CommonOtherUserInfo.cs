/*
 * Asks SessionManager for another player's info by avatar id and, on success, fills the popup from
 * an Avatar built from that info and shows it. Failures go to SessionManager's error handling
 * along with its retry callback. The popup is loaded hidden at Init. Its detail button hides it,
 * opens the user info dialog with the last shown info, then runs the chat close callback given at
 * open time.
 */
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Popup with another player's avatar, asked from the server when a player or a chat name is
    /// tapped. Its detail button opens the full user info dialog.
    /// </summary>
    public class CommonOtherUserInfo : MonoSingleton<CommonOtherUserInfo>
    {
        private GameObject _popup = null;
        private GUICurrentAvatarInfo _guiLinks = null;
        /// <summary>
        /// Info from the last successful show, used by the detail button.
        /// </summary>
        private OtherUserInfo _userInfo;
        /// <summary>
        /// Optional callback kept from the last open call; run after the detail dialog opens.
        /// </summary>
        private ChatMessageBalloon.EventCloseChatDialog _closeChatDialog;

        public bool isOpen { get { return _popup != null && _popup.activeSelf; } }

        public override void Init()
        {
            loadPrefab();
        }

        public void openUserInfoPopup(AvatarId avatarId, string nickName, ChatMessageBalloon.EventCloseChatDialog closeChatDialog = null)
        {
            // Stored before the request, so even a failed request replaces the previous callback.
            _closeChatDialog = closeChatDialog;

            MonoSingleton<SessionManager>.instance.getOtherUserInfoByAvatarId(avatarId, (requestResultCode, userInfo, retryCallback) => {
                if (SessionManager.isOK(requestResultCode))
                {
                    show(nickName, userInfo);
                }
                else
                {
                    // Errors are handed over with retryCallback, so SessionManager can repeat the
                    // request.
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            });
        }

        public void back()
        {
            if (_popup != null)
            {
                _popup.SetActive(false);
            }
        }

        public void gevShowDetail()
        {
            back();
            MonoSingleton<DialogMenuManager>.instance.openUserInfo(_userInfo);
            if (_closeChatDialog != null)
            {
                _closeChatDialog();
            }
        }

        private void show(string nickName, OtherUserInfo userInfo)
        {
            // When the links are missing or the info has no avatar, nothing is shown and the
            // previously stored info stays.
            if (_guiLinks == null || userInfo == null || userInfo.avatarInfo == null)
            {
                return;
            }
            _userInfo = userInfo;

            // The Avatar is built and its stats updated first, so level, template and battle power
            // reflect this player's info.
            Avatar avatar = new Avatar(userInfo);
            avatar.updateStats();
            PlayerTemplate template = avatar.playerTemplate;

            // Gives text such as "Lv35 " followed by the localized job name.
            _guiLinks.levelAndJob.text = string.Format("Lv{0} {1}", avatar.currentLevel, L10n.getDataCodeName(avatar.dataCode));
            _guiLinks.avatarName.text = nickName;
            _guiLinks.combatPower.text = string.Format("{0} {1}", L10n.getText("txt_ui_battlepower"), L10n.toIntString(MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(avatar)));
            _guiLinks.typeIcon.spriteName = ContentHelper.Supporter.getMarkByType(template.roleType);
            // Sub role and main role are shown as one line, sub role first.
            _guiLinks.typeName.text = string.Format("{0} {1}", SubRoleType.getString(template.subRoleType), RoleType.getString(template.roleType));
            _guiLinks.avatarIllust.mainTexture = MonoSingleton<ResourceManager>.instance.loadTalkTexture(avatar.dialogPortraitName);

            _popup.SetActive(true);
        }

        private void loadPrefab()
        {
            if (_popup == null)
            {
                _popup = MonoSingleton<ResourceManager>.instance.loadGui("CommonOtherUserInfo");
                _popup.transform.parent = gameObject.transform;
                _popup.transform.localPosition = Vector.zero3;
                _guiLinks = _popup.GetComponentInChildren<GUICurrentAvatarInfo>();
                // Starts hidden; show makes it visible.
                _popup.SetActive(false);
            }
        }
    }
}
