using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto {
    /// <summary>
    /// One guild row of the recommended or searched guild list; its buttons pass the guild up to
    /// the list's listeners.
    /// </summary>
    public class DialogGuildListItem : MonoBehaviour {
        public enum ShowType {
            ReCmdOrSearch,
            Requested,
        }

        public event Action<GuildSimpleInfo> eventJoinGuild = delegate(GuildSimpleInfo guildInfo) { };
        public event Action<GuildSimpleInfo> eventShowInfo = delegate(GuildSimpleInfo guildInfo) { };

        [SerializeField]
        private GUIGuildListItem guiLinker;

        private GuildSimpleInfo _guildInfo;

        public void setGuildInfo(GuildSimpleInfo guildInfo, ShowType showType) {
            _guildInfo = guildInfo;
            guiLinker.guildMark.spriteName = guildInfo.guildEmblem;
            guiLinker.guildName.text = guildInfo.guildName;
            guiLinker.masterName.text = guildInfo.masterName;

            // A guild the account already asked to join shows the requested mark instead of the
            // join button.
            bool requested = showType == ShowType.Requested || Singleton<Account>.instance.isInRequestedJoin(guildInfo.guildId);
            guiLinker.joinButton.SetActive(!requested);
            guiLinker.requestedMark.SetActive(requested);
        }

        public void gevJoinGuild() {
            eventJoinGuild(_guildInfo);
        }

        public void gevShowInfo() {
            eventShowInfo(_guildInfo);
        }

        [Serializable]
        private struct GUIGuildListItem {
            public UISprite guildMark;
            public UILabel guildName;
            public UILabel masterName;
            public GameObject joinButton;
            public GameObject requestedMark;
        }
    }
}
