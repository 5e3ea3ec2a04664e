using System.Text;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The chat window's message list: the kept chat history, one line a record.
    /// </summary>
    public class ChatDialogController : MonoBehaviour
    {
        [SerializeField] UILabel messages;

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
                if (text.Length > 0)
                {
                    text.Append('\n');
                }
                text.Append(ChatManager.makeChatMessage(records[i]));
            }
            if (messages != null)
            {
                messages.text = text.ToString();
            }
        }
    }
}
