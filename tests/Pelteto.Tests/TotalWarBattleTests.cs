using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // Total war and guild total war battles from the lobby: the fifteen supporters in three teams of five, the war fought on
    // the play scene, its result from the game server.
    public class TotalWarBattleTests : HostRun
    {
        public TotalWarBattleTests() => outOfClosedHours();

        static readonly string[] fillTeams =
        {
            "DialogTotalWarEditParty.gevAutoSet", "DialogTotalWarEditParty.gevSelectTeam2", "DialogTotalWarEditParty.gevAutoSet",
            "DialogTotalWarEditParty.gevSelectTeam3", "DialogTotalWarEditParty.gevAutoSet", "DialogGameInfoUI.gevClose",
        };

        static void openTotalWarTeams()
        {
            lobby();
            touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose", "DialogTotalWarLobby.gevEditTotalWarParty");
        }

        static Supporter supporter(string name) => Account.instance.supporterValues.First(s => s.name == name);

        [Fact]
        public void a_total_war_against_a_bot_troop_is_won_in_two_rounds_for_its_coins_and_experience()
        {
            openTotalWarTeams();
            touch(fillTeams);
            var supporters = Singleton<SupporterManager>.instance;
            Assert.True(supporters.isTotalWarPartyFull());
            string screen = touch("TotalWarChallengerIcon.gevOpenChallengerPopup#3");
            Assert.Contains("_challengerName: Bandit Troop 3", screen);

            // The teams saved, a free war of the day spent; each round team against team on the total war's field.
            touch("TotalWarChallengerPopup.gevGoTotalWar");
            Assert.Equal(StageType.Value.TotalWar, MonoSingleton<SceneManager>.instance.currentStageType);
            Assert.False(supporters.isTotalWarPartyChanged());
            screen = touch("wait 120");
            Assert.Contains("accountName: Bandit Troop 3", screen);
            Assert.Contains("_adventureCoin: 300", screen);
            Assert.Equal(300u, Account.instance.adventureCoin);

            // The result's clip shows the fifteen supporters' experience (the place's 30 each).
            screen = touch("GuiAnimationEventHandler.gavEvent", "wait 5");
            Assert.Contains("totalExp: Experience +30 each", screen);
            Assert.Contains("supporterNames15:", screen);
            Assert.Equal(30ul, supporter("Bram").currentExperience);

            screen = touch("ClearResultMenu.gevLobby");
            Assert.Contains("adventureCoin: 300", screen);
            Assert.Contains("totalWarChargeCount: 9/10", screen);
        }

        [Fact]
        public void a_supporter_put_in_two_teams_is_refused_by_the_game_server_and_the_war_not_started()
        {
            openTotalWarTeams();
            touch(fillTeams);
            // One of the first team's supporters put in the third as well (the editor's drag never does): the save refused
            // (no supporter twice).
            var supporters = Singleton<SupporterManager>.instance;
            supporters.updateTotalWarParty(PartyType.TotalWarParty3, 0, supporters.getTotalWarParty(PartyType.TotalWarParty1).getMemberCode(0));
            string screen = touch("TotalWarChallengerIcon.gevOpenChallengerPopup", "TotalWarChallengerPopup.gevGoTotalWar");
            // The refused save reloads the teams from the game server (none saved) and goes on: the start is refused too.
            Assert.Contains("Every total war team needs five supporters.", screen);
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(supporters.isTotalWarPartyChanged());
            Assert.Equal(10, Account.instance.totalwarTicketChargeCount);
        }

        [Fact]
        public void a_guild_total_war_is_fought_beside_the_teams_its_damage_counts_for_the_guild_its_rankings_and_a_cooperation_box()
        {
            lobby();
            touch("DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild");
            touch("DialogMenuManager.openGuildTotalWarLobby", "DialogGuildTotalWarLobby.gevEditGuildTotalWarParty", "DialogGuildTotalWarEditParty.gevAutoSet",
                "DialogGuildTotalWarEditParty.gevSelectNextTeam", "DialogGuildTotalWarEditParty.gevAutoSet", "DialogGuildTotalWarEditParty.gevSelectNextTeam",
                "DialogGuildTotalWarEditParty.gevAutoSet", "DialogGameInfoUI.gevClose");
            // Nothing dealt yet: no cooperation box to receive.
            string screen = touch("GuildTotalWarCooperation.gevReceiveAll");
            Assert.Contains("There is no reward to receive.", screen);

            // The day's war: the goblin king falls; its damage and time, the day's gold and weapon shards.
            touch("gevOk", "DialogGuildTotalWarLobby.gevGotoGuildTotalWar");
            Assert.Equal(StageType.Value.GuildTotalWar, MonoSingleton<SceneManager>.instance.currentStageType);
            screen = touch("wait 60");
            Assert.Contains("_totalDamage: 2,800", screen);
            Assert.Contains("rewardAmount: 2,000", screen);
            Assert.Equal(102000ul, (ulong)Account.instance.gold);

            // Back in the lobby with one entry spent; the first cooperation box (1,000 damage) received.
            screen = touch("GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            Assert.Contains("_guildTotalWarStartButtonLabel: Enter (4/5)", screen);
            screen = touch("GuildTotalWarRewardBoxButton.gevOpenRewardPopup");
            Assert.Contains("countLabel: x500", screen);
            Assert.Equal(102500ul, (ulong)Account.instance.gold);
            // The second box (5,000) is not reached yet.
            screen = touch("GuildTotalWarReward.gevClose", "GuildTotalWarCooperation.gevReceiveAll");
            Assert.Contains("There is no reward to receive.", screen);

            // The rankings: Hero's damage in the guild, Embers first among the guilds this week; the week's competition
            // reward only for a guild that fought last week.
            screen = touch("gevOk", "GuildTotalWarCooperation.gevShowRanking");
            Assert.Contains("accountNickLabel: Hero\navatarLevelNameLabel: Hero\ndamageLabel: 2,800", screen);
            Assert.Contains("accountNickLabel: Rowan\navatarLevelNameLabel: Rowan\ndamageLabel: 0", screen);
            screen = touch("GuildTotalWarRankInfo.gevClose", "DialogGuildTotalWarLobby.gevShowGuildCompetition");
            Assert.Contains("_guildRankLabel: Rank 1", screen);
            screen = touch("GuildTotalWarCompetition.gevShowRanking");
            Assert.Contains("guildLevelName: Embers\ndamageLabel: 2,800", screen);
            screen = touch("GuildTotalWarRankInfo.gevClose", "GuildTotalWarCompetition.gevShowRewards");
            Assert.Contains("_rankLabel: Rank 2-3\n_reward1AmountLabel: 3,000", screen);
            screen = touch("GuildTotalWarRewardInfo.gevClose", "GuildTotalWarCompetition.gevReceiveReward");
            Assert.Contains("Your guild did not fight last week.", screen);
        }
    }
}
