/*
 * Keeps the lobby's one-line chat message in step with the full chat window: the line is hidden
 * while the window is open, and is shown again only in the lobby menu. It tells ChatManager when
 * the window opens and closes, and while ChatManager reports wasChatWindowOpened, changing the
 * menu or the message object keeps the line hidden.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Opens and closes the chat window, which has a camera of its own, and keeps the lobby's
    /// one-line chat message.
    /// </summary>
    public class ChatDialogManager : MonoSingleton<ChatDialogManager>
    {
        [SerializeField] GameObject chatDialog;
        [SerializeField] Camera chatDialogCamera;
        [SerializeField] ChatDialogController _chatDlgCtrl;

        /// <summary>
        /// Remembered so that closing the window can bring the line back only in the lobby.
        /// </summary>
        bool _isLobbyMenu;
        /// <summary>
        /// May be unset until setChatLobbyMessage is called; showLobbyMessage does nothing while it
        /// is null.
        /// </summary>
        ChatLobbyMessage _chatLobbyMessage;

        public ChatDialogController chatDlgCtrl { get { return _chatDlgCtrl; } }

        public Camera getChatDialogCamera()
        {
            return chatDialogCamera;
        }

        public void gevOpenChatDialog()
        {
            if (chatDialog != null)
            {
                chatDialog.SetActive(true);
            }
            // The lobby line is hidden while the full window is open.
            showLobbyMessage(false);
            ChatManager.instance.chatWindowOpened();
            if (_chatDlgCtrl != null)
            {
                _chatDlgCtrl.refreshChatMessages();
            }
        }

        public void closeChatDialog()
        {
            if (chatDialog != null)
            {
                chatDialog.SetActive(false);
            }
            // On close the line comes back whenever the lobby menu is current, without checking
            // wasChatWindowOpened.
            showLobbyMessage(_isLobbyMenu);
            ChatManager.instance.chatWindowClosed();
        }

        public void setIsLobbyMenu(bool isLobby)
        {
            _isLobbyMenu = isLobby;
            showLobbyMessage(isLobby && !ChatManager.instance.wasChatWindowOpened);
        }

        public void setChatLobbyMessage(ChatLobbyMessage msg)
        {
            _chatLobbyMessage = msg;
            // A new message object takes the current visibility at once.
            showLobbyMessage(_isLobbyMenu && !ChatManager.instance.wasChatWindowOpened);
        }

        void showLobbyMessage(bool show)
        {
            if (_chatLobbyMessage != null)
            {
                _chatLobbyMessage.gameObject.SetActive(show);
            }
        }
    }
}
