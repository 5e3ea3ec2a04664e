/*
 * Copies a chat record's text into the linked label and, when asked, makes the parent UITable lay
 * out its rows again.
 */
namespace Pelteto {
    using UnityEngine;

    public class ChatSystemMessage : MonoBehaviour {
        [SerializeField]
        private GUIChatSystemMessage guiLinker;

        public void updateMessage(ChatRecord chatRecord, bool reposiotionTable) {
            // Does nothing if the label or the record is missing.
            if (null == guiLinker.message || chatRecord == null) {
                return;
            }

            guiLinker.message.text = chatRecord.message;

            if (true == reposiotionTable) {
                transform.parent.GetComponent<UITable>().repositionNow = true;
            }
        }
    }
}
