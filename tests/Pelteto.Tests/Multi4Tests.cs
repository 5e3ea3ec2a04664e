using Xunit;

namespace Pelteto.Tests
{
    // Guild total war from the lobby: the guild's war of the day from the game server, only for a guild's member.
    public class Multi4Tests : HostRun
    {
        [Fact]
        public void the_guild_total_war_lobby_shows_the_days_entries_and_the_cooperation_reward_boxes_for_a_guilds_member()
        {
            touch("input langPopupList en", "gevLanguageChanged");
            enterLobby();
            // No guild yet: refused.
            string screen = touch("DialogMenuManager.openGuildTotalWarLobby");
            Assert.Contains("You are not in that guild.", screen);
            Assert.DoesNotContain("Enter (", screen);

            touch("gevOk", "DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild");
            screen = touch("DialogMenuManager.openGuildTotalWarLobby");
            Assert.Contains("titleText: Guild Total War", screen);
            Assert.Contains("_guildTotalWarStartButtonLabel: Enter (5/5)", screen);
            Assert.Contains("totalDamageLabel: 20,000 damage", screen);
        }
    }
}
