using System.Linq;
using SimpleJson;
using Xunit;

namespace Pelteto.Tests
{
    // The friend search, and the game's own messages in the chat handed on (a guild's message from another member, a
    // fishing broadcast).
    public class FriendSearchAndChatTests : HostRun
    {
        [Fact]
        public void a_name_typed_in_the_friend_search_finds_the_player_who_is_then_asked()
        {
            lobby();
            touch("DialogMenuManager.openFriends", "DialogFriend.gevSearchFriends");
            string screen = touch("input inputName R", "DialogFriendsSearch.gevSearchFriends");
            Assert.Contains("Enter at least two characters.", screen);
            screen = touch("gevOk", "input inputName Nobody", "DialogFriendsSearch.gevSearchFriends");
            Assert.Contains("No player goes by that name.", screen);

            screen = touch("gevOk", "input inputName Rowan", "DialogFriendsSearch.gevSearchFriends");
            var found = UnityEngine.Object.FindObjectOfType<DialogFriendsSearch>().GetComponentsInChildren<DialogFriendsItem>();
            Assert.Single(found);
            Assert.Contains("levelAndName: Rowan", screen);

            // The row's request: the search is cleared and Rowan is among the requests sent.
            touch("DialogFriendsItem.gevProposeFriend#2", "gevYes");
            Assert.Empty(UnityEngine.Object.FindObjectOfType<DialogFriendsSearch>().GetComponentsInChildren<DialogFriendsItem>());
            screen = touch("gevTabAcceepFriends", "gevSubTabMyRequests");
            Assert.Contains("requestedFriendsCount: 1/30", screen);
        }

        [Fact]
        public void another_members_guild_message_acts_on_the_players_guild_and_a_fishing_broadcast_is_a_chat_line()
        {
            lobby();
            touch("DialogMenuManager.openGuildEstablish false", "input guildName Lanterns", "gevEstablish", "DialogGameInfoUI.gevClose");
            int guildId = Account.instance.guild.guildId;
            touch("DialogGameInfoUI.gevOpenChatDialog");

            // Wren, a second client, in Lanterns' guild chat: its notice message changes Hero's guild, and shows no line.
            var wren = SocialTests.otherPlayerOnChat("Wren", new System.Collections.Generic.List<JsonObject>());
            wren.chat.request("connector.entryHandler.enterGuild", new JsonObject { { "gid", guildId.ToString() } }, answer => { });
            touch("sleep 1");
            wren.chat.request("guild.guildHandler.send", new JsonObject { { "content", Common.guildGUIMessages[(int)Pelteto.Protocol.GuildHistory.HistoryType.ChangeNotice] + guildId + ",Meet at dusk" } }, answer => { });
            string screen = touch("sleep 1");
            Assert.Equal("Meet at dusk", Account.instance.guild.guildInfo.notice);
            Assert.DoesNotContain("/t", screen);
            wren.chat.request("guild.guildHandler.send", new JsonObject { { "content", Common.guildGUIMessages[(int)Pelteto.Protocol.GuildHistory.HistoryType.ChangeNotice] + guildId + ",Meet, at dusk" } }, answer => { });
            touch("sleep 1");
            Assert.Equal("Meet, at dusk", Account.instance.guild.guildInfo.notice);

            // A fishing broadcast on the channel is a line of the chat.
            wren.chat.request("chat.chatHandler.send", new JsonObject { { "content", Common.fishingBroadcast + "Wren caught a goldfin!" } }, answer => { });
            screen = touch("sleep 1");
            Assert.Contains("Wren caught a goldfin!", screen);
            Assert.DoesNotContain("fishingBroadcast", screen);
            wren.chat.disconnect();
        }
    }
}
