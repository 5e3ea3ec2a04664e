using System.Text;
using Pelteto.Protocol;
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
        /// the game's own messages are handed on, and the ones it keeps in its history get a balloon.
        /// </summary>
        void Update()
        {
            ChatManager chatManager = ChatManager.instance;
            bool added = false;
            ChatRecord record;
            while ((record = chatManager.getOldestChatMessage()) != null)
            {
                if (handOn(record))
                {
                    continue;
                }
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

        /// <summary>
        /// The game's own messages, sent by ChatManager's send methods: another avatar's respawn (its
        /// equipment changed), fishing pose and catch go to the square, a fishing broadcast is a line
        /// of the chat, and the guild's messages go to ContentHelper.Guild, their marker taken off.
        /// </summary>
        bool handOn(ChatRecord record)
        {
            string message = record.message;
            SquareManager square = SquareManager.hasInstance() ? SquareManager.instance : null;
            if (message == Common.respawnOtherPlayerEntity)
            {
                if (square != null)
                {
                    square.onAvatarRespawned(record.fromAvatarId);
                }
                return true;
            }
            if (message.Contains(Common.fishingIdle))
            {
                float rotation;
                if (square != null && float.TryParse(payload(message, Common.fishingIdle), out rotation))
                {
                    square.onAvatarFishing(record.fromAvatarId, rotation);
                }
                return true;
            }
            if (message.Contains(Common.fishingup))
            {
                int fishCode;
                if (square != null && int.TryParse(payload(message, Common.fishingup), out fishCode))
                {
                    square.onAvatarFishUp(record.fromAvatarId, fishCode);
                }
                return true;
            }
            if (message.Contains(Common.fishingBroadcast))
            {
                ChatManager.instance.addUserMessage(payload(message, Common.fishingBroadcast));
                return true;
            }
            if (ContentHelper.Guild.isContainsGuildGUIMessage(message))
            {
                GuildHistory.HistoryType type = ContentHelper.Guild.getGuildGUIMessageType(message);
                ContentHelper.Guild.parseGuildGUIMessage(type, payload(message, Common.guildGUIMessages[(int)type]), record.at);
                return true;
            }
            if (ContentHelper.Guild.isContainGuildGUIMessageNonHistoryType(message))
            {
                GuildHistory.NonHistoryType type = ContentHelper.Guild.getGuildMessageTypeNonHistoryType(message);
                ContentHelper.Guild.parseGuildGUIMessage(type, payload(message, Common.guildGUIMessagesNonHistoryType[(int)type]));
                return true;
            }
            return false;
        }

        static string payload(string message, string marker)
        {
            return message.Substring(message.IndexOf(marker) + marker.Length);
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
