using System.Text;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The chat window: the kept chat history (one line a record, of the chosen filter), a balloon
    /// for each message as it arrives, and the inputs a message is typed in: sent to the channel,
    /// or whispered when a name is in the whisper input.
    /// </summary>
    public class ChatDialogController : MonoBehaviour
    {
        [SerializeField] UILabel messages;
        [SerializeField] UIInput chatInput;
        [SerializeField] UIInput whisperInput;
        [SerializeField] UIInput channelInput;
        [SerializeField] UITable balloonTable;
        [SerializeField] GameObject balloonPrefab;
        [SerializeField] GameObject systemMessagePrefab;

        ChatFilterType _filter = ChatFilterType.All;
        ChatRecord _lastRecord;

        /// <summary>
        /// Messages are taken from the chat manager's queue once a frame while the window is open;
        /// the ones it keeps in its history get a balloon.
        /// </summary>
        void Update()
        {
            ChatManager chatManager = ChatManager.instance;
            bool added = false;
            ChatRecord record;
            while ((record = chatManager.getOldestChatMessage()) != null)
            {
                var records = chatManager.getChatRecordsBack();
                if (records.Count == 0 || records[records.Count - 1] != record || !record.shouldDisplyInLobbyChat)
                {
                    continue;
                }
                addBalloon(record);
                added = true;
            }
            if (added)
            {
                refreshChatMessages();
            }
        }

        void addBalloon(ChatRecord record)
        {
            if (record.isSystemMessage())
            {
                Unity.instantiate(systemMessagePrefab, balloonTable.transform).GetComponent<ChatSystemMessage>().updateMessage(record, true);
            }
            else
            {
                Unity.instantiate(balloonPrefab, balloonTable.transform).GetComponent<ChatMessageBalloon>().updateMessage(record, _lastRecord, true);
            }
            _lastRecord = record;
        }

        public void refreshChatMessages()
        {
            var records = ChatManager.instance.getChatRecordsBack();
            var text = new StringBuilder();
            for (int i = 0, count = records.Count; i < count; ++i)
            {
                if (!records[i].shouldDisplyInLobbyChat)
                {
                    continue;
                }
                if (_filter != ChatFilterType.All && records[i].toChatFilterType() != _filter)
                {
                    continue;
                }
                if (text.Length > 0)
                {
                    text.Append('\n');
                }
                text.Append(records[i].isSystemMessage() ? records[i].message : ChatManager.makeChatMessage(records[i]));
            }
            if (messages != null)
            {
                messages.text = text.ToString();
            }
        }

        public void gevSend()
        {
            string text = chatInput.value;
            chatInput.value = string.Empty;
            // A chat command opens the damage meter instead of being sent.
            if (text == Common.openDamageMeter)
            {
                MonoSingleton<CommonDamageMeter>.instance.toggleDamageMeter();
                return;
            }
            if (!string.IsNullOrEmpty(whisperInput.value))
            {
                ChatManager.instance.sendWhisperMessage(text, whisperInput.value);
            }
            else if (MonoSingleton<MultiPlayRaidManager>.instance.isConnected)
            {
                ChatManager.instance.sendPartyChatMessage(text);
            }
            else
            {
                ChatManager.instance.sendChatMessage(text);
            }
        }

        public void gevChangeChannel()
        {
            ChatManager.instance.changeChannel(channelInput.value);
        }

        public void gevFilter(ChatFilterType filter)
        {
            _filter = filter;
            refreshChatMessages();
        }
    }
}
