/*
 * Lets the player search guilds by name and relays choices made in the result rows. Enabling the
 * popup empties the text field and the result grid. gevSearchGuild checks the input length and
 * calls reqSearchGuild, which asks the session manager for a guild and adds one row on success.
 * Row events are forwarded through this popup's own events, and gevClose raises the close event
 * before hiding the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto {
    public class DialogGuildSearchPopup : MonoBehaviour {
        public event Action<GuildSimpleInfo> eventSubscription = delegate(GuildSimpleInfo guildInfo) { };
        public event Action<GuildSimpleInfo> eventShowGuildInfo = delegate(GuildSimpleInfo guildInfo) { };
        public event Action eventClosePopup = delegate () { };

        [SerializeField]
        private GUIGuildSearch guiLinker;

        /// <summary>
        /// Caches the input field's prefab value on the first reset; resetInput then empties the
        /// field each time.
        /// </summary>
        private string defaultSearchName = string.Empty;
        private List<DialogGuildListItem> guildItems = new List<DialogGuildListItem>();

        void OnEnable() {
            resetInput();
            clearList();
        }

        private void resetInput() {
            if (string.IsNullOrEmpty(defaultSearchName))
                defaultSearchName = guiLinker.inputName.value;

            guiLinker.inputName.value = string.Empty;
        }

        private void clearList() {
            // Handlers are detached before the grid removes the rows, so old rows no longer reach
            // this popup's events.
            for(int i = 0; i < guildItems.Count; ++i) {
                guildItems[i].eventJoinGuild -= this.trySubscription;
                guildItems[i].eventShowInfo -= this.tryShowGuildInfo;
            }

            guiLinker.gridCtrl.removeAllItem();
        }

        private void trySubscription(GuildSimpleInfo guildInfo) {
            eventSubscription(guildInfo);
        }

        private void tryShowGuildInfo(GuildSimpleInfo guildInfo) {
            eventShowGuildInfo(guildInfo);
        }

        private void reqSearchGuild(string targetGuildName) {
            clearList();
            // The callback adds one row per successful response; on failure, the session manager's
            // error action receives the retry callback.
            MonoSingleton<SessionManager>.instance.findGuild(Singleton<Account>.instance.id, targetGuildName, (result, value, retryCallback) => {
                if (SessionManager.isOK(result)) {
                    GameObject addObj = guiLinker.gridCtrl.addItem(false);
                    DialogGuildListItem guildItem = addObj.GetComponent<DialogGuildListItem>();
                    guildItem.eventJoinGuild += this.trySubscription;
                    guildItem.eventShowInfo += this.tryShowGuildInfo;
                    guildItem.setGuildInfo(value, DialogGuildListItem.ShowType.ReCmdOrSearch);
                    guildItems.Add(guildItem);

                    guiLinker.gridCtrl.reposition();
                    guiLinker.scrollView.ResetPosition();
                }
                else {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
                }
            });
        }

        public void gevSearchGuild() {
            string inputText = guiLinker.inputName.value;

            // Two characters is the minimum: a one-letter entry shows the limit message and sends
            // no request, while two letters are searched.
            if (inputText.Length < 2) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_insert_limits"), (Action<MessageBoxAction>)null);
                return;
            }

            reqSearchGuild(inputText);
        }

        public void gevClose() {
            eventClosePopup();
            this.gameObject.SetActive(false);
        }

        [Serializable]
        private struct GUIGuildSearch {
            public UIInput inputName;
            public GridController gridCtrl;
            public UIScrollView scrollView;
        }
    }
}
