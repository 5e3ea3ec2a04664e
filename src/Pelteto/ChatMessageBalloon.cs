/*
 * Fills one chat balloon from a ChatRecord: the name line, the message text, a portrait icon from
 * the sender's player template, a background color picked by message type, a width limit and an
 * optional time label. It hides the icon and name when the previous record came from the same
 * source, so one sender's run of messages reads as a group. updateMessage stores the sender's
 * avatar id and nickname, which the name-click handlers later use to open the user info dialog.
 * That dialog is opened only outside an unfinished battle, and eventCloseChatDialog is handed on
 * or invoked once it opens.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto {
    public class ChatMessageBalloon : MonoBehaviour {
        [UnityEngine.SerializeField]
        private GUIChatMessageBalloon guiLinker;

        public delegate void EventCloseChatDialog();
        /// <summary>
        /// May be null; reqGetOtherUserInfo checks it before invoking, and gevNameClicked passes it
        /// on to the popup.
        /// </summary>
        public EventCloseChatDialog eventCloseChatDialog;

        [System.Serializable]
        private struct GUIMessageTypeColor {
            public ChatMessageType chatMsgType;
            public Color bgColor;
        }
        [SerializeField]
        private GUIMessageTypeColor[] bgColors;

        /// <summary>
        /// Set by updateMessage and read later by the click handlers, so a balloon must be updated
        /// before its name is clicked.
        /// </summary>
        private AvatarId _avatarId;
        private string _nickName;

        public void updateMessage(ChatRecord chatRecord, ChatRecord lastChatRecord, bool reposiotionTable) {
            this._avatarId = chatRecord.fromAvatarId;

            var portraitName = string.Empty;
            // System messages, and senders with no player template, keep an empty portrait name
            // for the icon load.
            if (!chatRecord.isSystemMessage()) {
                var playerTemplate = PlayerTable.instance.getTemplate(chatRecord.fromAvatarCode);
                if (playerTemplate != null) {
                    portraitName = playerTemplate.portraitName;
                }
            }
            var messagePrefix = ChatManager.makeChatPrefix(chatRecord);

            _nickName = chatRecord.fromAccountNickname;
            // Whispers skip the prefix: my own whisper shows the recipient with the "to" text key,
            // and others show the sender with the "from" key.
            if (chatRecord.isWhisperMessage()) {
                // ささやきの時はキャラクター名を名前とする
                string nick = _nickName;
                string key = "txt_msg_chat_from_whisper";
                if (chatRecord.isMyWhisper()) {
                    nick = chatRecord.toAccountNickname;
                    key = "txt_msg_chat_to_whisper";
                }
                guiLinker.nickName.text = string.Format(L10n.getText(key), string.Format(Colors.accountNameColor, nick));
            } else {
                guiLinker.nickName.text = messagePrefix + string.Format(Colors.accountNameColor, _nickName);
            }
            guiLinker.message.text = chatRecord.message;

            guiLinker.leaderIcon.mainTexture = ResourceManager.instance.loadCardIconTexture(portraitName);

            updateMsgBGColor(chatRecord.chatMessageType);

            // printedSize reflects the text set above, so this must come after it; e.g. a 520 px
            // line is fixed to 400 px wide and grows in height instead.
            if (guiLinker.message.printedSize.x > 400f) {
                guiLinker.message.overflowMethod = UILabel.Overflow.ResizeHeight;
                guiLinker.message.width = 400;
            } else {
                guiLinker.message.overflowMethod = UILabel.Overflow.ResizeFreely;
            }

            // 時刻表示用のラベルがある場合だけ時刻を設定する
            if (guiLinker.time != null) {
                // "{0:t}" formats the time with the current culture's short time pattern.
                guiLinker.time.text = string.Format("{0:t}", chatRecord.at);
            }

            // A null lastChatRecord gives false, so the first balloon always shows its icon and
            // name.
            var isFromSameSource = chatRecord.isFromSameSource(lastChatRecord);
            guiLinker.leaderIcon.gameObject.SetActive(!isFromSameSource);
            guiLinker.nickName.gameObject.SetActive(!isFromSameSource);

            if (reposiotionTable) {
                // Assumes the parent holds a UITable.
                transform.parent.GetComponent<UITable>().repositionNow = true;
            }
        }

        private void reqGetOtherUserInfo() {
            // On success opens the user info and closes the chat dialog; on failure the error
            // handler gets the retry callback.
            SessionManager.instance.getOtherUserInfoByAvatarId(_avatarId, (requestResultCode, value, retryCallback) => {
                if (SessionManager.isOK(requestResultCode)) {
                    DialogMenuManager.instance.openUserInfo(value);
                    if (eventCloseChatDialog != null) eventCloseChatDialog();
                } else {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            });
        }
        #region SetUi
        private void updateMsgBGColor(ChatMessageType chatMsgType) {
            // Balloons without a background sprite skip coloring.
            if (null == guiLinker.msgBg) return;
            guiLinker.msgBg.color = getBGColor(chatMsgType);
        }

        private Color getBGColor(ChatMessageType chatMsgType) {
            for (int i = 0, max = bgColors.Length; i < max; i++) {
                if (bgColors[i].chatMsgType == chatMsgType) return bgColors[i].bgColor;
            }
            return Color.white;
        }
        #endregion

        public void gevNameClicked() {
            if (!DialogMenuManager.hasInstance()) return;
            if (0 == _avatarId) return;

            // While a PlayManager exists and its play isn't finished, only an alert is shown.
            if (PlayManager.hasInstance() && !PlayManager.instance.isFinished) {
                string message = L10n.getText("txt_msg_userinfo_not_allowed");
                // バトル中はユーザー詳細ダイアログの表示を許可しない
                AlertMessage.showBottomMessage(message, Colors.alertCampfireEffectColor, 0.8f);
                return;
            }

            CommonOtherUserInfo.instance.openUserInfoPopup((AvatarId)_avatarId, _nickName, eventCloseChatDialog);
        }
    }
}
