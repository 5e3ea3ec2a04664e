/*
 * Shows the latest chat line in a small balloon and hides it 10 seconds after the most recent
 * update, by scaling the object to zero and setting isHidden. System messages show their raw text,
 * while others go through ChatManager.makeChatMessage.
 */
using UnityEngine;
using System.Collections;
using Pelteto;

namespace Pelteto {
    public class ChatMiniChatMessage : MonoBehaviour {
        [SerializeField]
        private UILabel miniChatLabel;
        [SerializeField]
        private UISprite miniChatBG;

        public bool isHidden { get;  private set; }

        private IEnumerator hideMessageCoroutine;

        public void updateMessage(ChatRecord chatRecord) {
            show();

            if (chatRecord.isSystemMessage()) {
                miniChatLabel.text = chatRecord.message;
            } else {
                miniChatLabel.text = ChatManager.makeChatMessage(chatRecord);
            }

            miniChatBG.ResetAnchors();

            // Stopping the stored timer keeps an older one from hiding a newer message early; each
            // update restarts the full 10 seconds.
            if (hideMessageCoroutine != null) {
                StopCoroutine(hideMessageCoroutine);
            }
            hideMessageCoroutine = hideMessage();
            StartCoroutine(hideMessageCoroutine);
        }

        public void show() {
            transform.localScale = Vector.one3;
            isHidden = false;
        }

        public void hide() {
            transform.localScale = Vector.zero3;
            isHidden = true;
        }

        private IEnumerator hideMessage() {
            yield return new WaitForSeconds(10f);
            hide();
        }
    }
}
