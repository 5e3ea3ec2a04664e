using Xunit;
using static System.Linq.Enumerable;

namespace Pelteto.Tests
{
    // Guild total war from the lobby: the guild's war of the day from the game server, only for a guild's member.
    public class GuildTotalWarLobbyTests : HostRun
    {
        public GuildTotalWarLobbyTests() => outOfClosedHours();

        [Fact]
        public void the_guild_total_war_lobby_shows_the_days_entries_and_the_cooperation_reward_boxes_for_a_guilds_member()
        {
            lobby();
            // No guild yet: refused.
            string screen = touch("DialogMenuManager.openGuildTotalWarLobby");
            Assert.Contains("You are not in that guild.", screen);
            Assert.DoesNotContain("Enter (", screen);

            touch("gevOk", "DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild");
            screen = touch("DialogMenuManager.openGuildTotalWarLobby");
            Assert.Contains("titleText: Guild Total War", screen);
            Assert.Contains("_guildTotalWarStartButtonLabel: Enter (5/5)", screen);
            Assert.Contains("totalDamageLabel: 20,000 damage", screen);

            // The competition tab: no damage dealt this week, so no rank yet.
            screen = touch("DialogGuildTotalWarLobby.gevShowGuildCompetition");
            Assert.Contains("_guildRankLabel: -", screen);
            Assert.Contains("_weeklyTotalDamageLabel: -", screen);

            // The editor's auto set fills the first team with five supporters; the lobby closed saves the teams on the game server.
            screen = touch("DialogGuildTotalWarLobby.gevEditGuildTotalWarParty", "DialogGuildTotalWarEditParty.gevAutoSet");
            Assert.Contains("_teamNameLabel: First Team", screen);
            var supporters = Singleton<SupporterManager>.instance;
            Assert.Equal(5, supporters.getGuildTotalWarParty(PartyType.GuildTotalWarParty1).getMembers().Count(m => m != null));
            Assert.True(supporters.isGuildTotalWarPartyChanged());
            touch("DialogGameInfoUI.gevClose", "DialogGameInfoUI.gevClose");
            Assert.False(supporters.isGuildTotalWarPartyChanged());
            Assert.Equal(5, supporters.getGuildTotalWarParty(PartyType.GuildTotalWarParty1).getMembers().Count(m => m != null));
        }

        [Fact]
        public void one_total_war_team_filled_by_the_auto_set_leaves_the_war_refused()
        {
            lobby();
            // A sixteenth supporter summoned with gold; the editor's auto set fills the first team with five.
            touch("DialogMenuManager.openSummonShop Supporter", "ShopItemIcon.gevClicked", "gevPayment1", "GuiAnimationEventHandler.gavEvent#2",
                "GuiAnimationEventHandler.gavEvent#2", "DialogSummonSupporter.gevClose");
            touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose", "TotalWarChallengerIcon.gevOpenChallengerPopup", "TotalWarChallengerPopup.gevGoTotalWar", "gevOk");
            string screen = touch("DialogTotalWarEditParty.gevAutoSet");
            Assert.Contains("hasCardCount: Supporters : 16", screen);
            var supporters = Singleton<SupporterManager>.instance;
            Assert.Equal(5, supporters.getTotalWarParty(PartyType.TotalWarParty1).getMembers().Count(m => m != null));
            // Five places a team, no supporter in two teams: the second and third are still empty.
            Assert.False(supporters.isTotalWarPartyFull());
            Assert.Equal(PartyType.TotalWarParty2, supporters.getTotalWarPartyIsNotFull());
        }
    }
}
