/*
 * Plays the total war and guild total war screens through touch, checking gold, sub-cash, counters
 * and labels in the returned screen text. Each test runs outOfClosedHours before its body. The
 * guild tests join a guild by searching for it, then fill its total war party by auto-setting
 * three teams. playGuildTotalWar plays one war to its result and returns to the lobby, spending
 * one of the day's entries. GameServerStandIn's week-end call then moves the guild competition
 * into its next week, so last week's ranking and reward can be read.
 */
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // The total war challengers refreshed for gold, a guild total war entry bought once the day's are spent, and the guild
    // total war competition's weekly reward.
    public class TotalWarRefreshAndWeekTests : HostRun
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts through this
        /// constructor.
        /// </summary>
        public TotalWarRefreshAndWeekTests() => outOfClosedHours();

        static void openGuildTotalWar()
        {
            lobby();
            // The guild is found by name and joined before its total war lobby is opened.
            touch("DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild");
            // Auto-set, next team, auto-set, next team, auto-set fills three teams, and then the
            // menu closes.
            touch("DialogMenuManager.openGuildTotalWarLobby", "DialogGuildTotalWarLobby.gevEditGuildTotalWarParty", "DialogGuildTotalWarEditParty.gevAutoSet",
                "DialogGuildTotalWarEditParty.gevSelectNextTeam", "DialogGuildTotalWarEditParty.gevAutoSet", "DialogGuildTotalWarEditParty.gevSelectNextTeam",
                "DialogGuildTotalWarEditParty.gevAutoSet", "DialogGameInfoUI.gevClose");
        }

        /// <summary>
        /// The wait lets the war run to its end before the result's animation event brings up
        /// ClearResultMenu.
        /// </summary>
        static string playGuildTotalWar() => touch("DialogGuildTotalWarLobby.gevGotoGuildTotalWar", "wait 60", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");

        [Fact]
        public void the_challengers_are_refreshed_for_gold_that_rises_with_each_refresh_of_the_day_up_to_five()
        {
            lobby();
            string screen = touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose", "DialogTotalWarLobby.gevRefreshChallengerList");
            // The first refresh of the day costs 10.
            Assert.Contains("descLabel: Refresh the challengers? (5/5 left today)\ncostLabel: 10", screen);
            screen = touch("gevPayment1");
            Assert.Contains("totalWarRefreshCount: Refreshes left: 4/5", screen);
            Assert.Contains("name: Brannoc", screen);
            // 100,000 - 10 = 99,990.
            Assert.Equal(99990u, Account.instance.gold);

            // Each refresh of the day costs cost.totalwar.matching.refresh times its number: 20, 30, 40, 50; then none is left.
            for (int i = 0; i < 4; i++)
                screen = touch("DialogTotalWarLobby.gevRefreshChallengerList", "gevPayment1");
            Assert.Contains("totalWarRefreshCount: Refreshes left: 0/5", screen);
            // The five refreshes cost 10 + 20 + 30 + 40 + 50 = 150, so 100,000 - 150 = 99,850.
            Assert.Equal(99850u, Account.instance.gold);
            // A sixth refresh is refused with a message and takes no gold.
            screen = touch("DialogTotalWarLobby.gevRefreshChallengerList");
            Assert.Contains("You have used all of today's refreshes.", screen);
            Assert.Equal(99850u, Account.instance.gold);
        }

        [Fact]
        public void with_the_days_entries_spent_an_entry_is_bought_in_sub_cash_and_the_guild_total_war_entered()
        {
            openGuildTotalWar();
            string screen = "";
            // Five wars spend the day's five entries.
            for (int i = 0; i < 5; i++)
                screen = playGuildTotalWar();
            Assert.Contains("_guildTotalWarStartButtonLabel: Enter (0/5)", screen);
            screen = touch("DialogGuildTotalWarLobby.gevGotoGuildTotalWar");
            Assert.Contains("descLabel: Today's entries are spent. Buy one more entry?", screen);

            // Sub-cash first (cost.guild.totalwar.retry.subcash): the entry bought is taken at once by the war.
            screen = touch("gevPayment1", "wait 60");
            Assert.Contains("_totalDamage: 2,800", screen);
            // subCash reads 980 after this single purchase.
            Assert.Equal(980u, Account.instance.subCash);
            Assert.Equal(StageType.Value.GuildTotalWar, MonoSingleton<SceneManager>.instance.currentStageType);
        }

        [Fact]
        public void after_the_weeks_end_the_guilds_place_pays_its_competition_reward_once()
        {
            openGuildTotalWar();
            playGuildTotalWar();
            GameServerStandIn.GuildTotalWarWeekEndForTest();
            string screen = touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openGuildTotalWarLobby", "DialogGuildTotalWarLobby.gevShowGuildCooperation",
                "DialogGuildTotalWarLobby.gevShowGuildCompetition");
            // Embers was first last week; this week's damage starts again.
            Assert.Contains("_weeklyTotalDamageLabel: -", screen);
            Assert.Contains("_prevRankLabel: Rank 1", screen);
            screen = touch("GuildTotalWarCompetition.gevShowRanking", "GuildTotalWarRankInfo.gevShowPrevWeeklyRanking");
            // The previous week's ranking lists the guild with the damage of that one war.
            Assert.Contains("guildLevelName: Embers\ndamageLabel: 2,800", screen);

            // The first place's reward (guild_totalwar_compete_reward_table): 5,000 gold and five weapon shards.
            ulong gold = Account.instance.gold;
            screen = touch("GuildTotalWarRankInfo.gevClose", "GuildTotalWarCompetition.gevReceiveReward");
            Assert.Contains("countLabel: x5,000", screen);
            Assert.Equal(gold + 5000, (ulong)Account.instance.gold);
            // A second receive is refused and the gold stays the same: the reward pays only once.
            screen = touch("GuildTotalWarReward.gevClose", "GuildTotalWarCompetition.gevReceiveReward");
            Assert.Contains("This reward has already been received.", screen);
            Assert.Equal(gold + 5000, (ulong)Account.instance.gold);
        }
    }
}
