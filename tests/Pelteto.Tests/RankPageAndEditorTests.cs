/*
 * Runs the raid ranking's own rank page, the total war and guild total war party editors, and a
 * PvP match cancelled while queued. Every test starts through the constructor's outOfClosedHours,
 * and then enters the lobby. The editor tests check that the team chosen in the editor is the one
 * its auto set fills, by counting non-null members in each party. The PvP test uses real sleeps
 * because it relies on the match server's queue wait.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // The raid ranking's own-rank page, the total war party editors following the team chosen, and the PvP match cancelled
    // while the match server's queue takes its time.
    public class RankPageAndEditorTests : HostRun
    {
        /// <summary>
        /// Runs before each test, since xUnit builds a new instance for every test.
        /// </summary>
        public RankPageAndEditorTests() => outOfClosedHours();

        [Fact]
        public void after_a_raid_won_the_own_rank_page_shows_the_accounts_rank()
        {
            lobby();
            // The raid is matched, played out through a 90-frame wait, and its result animation is
            // finished, so a ranking entry exists before the ranking dialog opens.
            touch("DialogMenuManager.openRaid", "HelpPage.gevClose", "DialogMultiPlayRaid.gevEnter", "DialogMultiPlayRaidLobby.gevStartMatching", "wait 90",
                "ClearRankReport.showRaidExpGain", "GuiAnimationEventHandler.gavEvent", "wait 5", "DialogMultiPlayRaid.gevRaidRank");
            // The page is built to its end: its scroll view brought to the account's row, nothing thrown on the way.
            var log = new StringWriter();
            // Standard error is redirected into the log only while the page is built. The finally
            // block restores it even if the touch throws, so later tests write to the real stream.
            TextWriter error = Console.Error;
            Console.SetError(log);
            string screen;
            try { screen = touch("DialogRaidRank.gevMyRankPage"); }
            finally { Console.SetError(error); }
            Assert.DoesNotContain("Exception", log.ToString());
            // The labels must appear in this order and next to each other: rank 1 at 100.00% for
            // the account's own avatar.
            Assert.Contains("rankLabel: Rank 1\nrateLabel: (100.00%)\nnicknameLabel: Hero", screen);
        }

        [Fact]
        public void the_total_war_editor_follows_the_team_chosen_and_its_auto_set_fills_that_team()
        {
            lobby();
            string screen = touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose", "DialogTotalWarLobby.gevEditTotalWarParty");
            Assert.Contains("_teamNameLabel: First Team", screen);
            // After team 2 is chosen, auto set fills that team's five places and leaves team 1
            // with none.
            screen = touch("DialogTotalWarEditParty.gevSelectTeam2", "DialogTotalWarEditParty.gevAutoSet");
            Assert.Contains("_teamNameLabel: Second Team", screen);
            var supporters = Singleton<SupporterManager>.instance;
            Assert.Equal(5, supporters.getTotalWarParty(PartyType.TotalWarParty2).getMembers().Count(m => m != null));
            Assert.Equal(0, supporters.getTotalWarParty(PartyType.TotalWarParty1).getMembers().Count(m => m != null));
        }

        [Fact]
        public void the_guild_total_war_editor_follows_the_next_team()
        {
            lobby();
            // Joins an existing guild by name first; the guild total war lobby is opened only
            // after joining.
            touch("DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild");
            string screen = touch("DialogMenuManager.openGuildTotalWarLobby", "DialogGuildTotalWarLobby.gevEditGuildTotalWarParty",
                "DialogGuildTotalWarEditParty.gevSelectNextTeam", "DialogGuildTotalWarEditParty.gevAutoSet");
            Assert.Contains("_teamNameLabel: Second Team", screen);
            var supporters = Singleton<SupporterManager>.instance;
            Assert.Equal(5, supporters.getGuildTotalWarParty(PartyType.GuildTotalWarParty2).getMembers().Count(m => m != null));
            Assert.Equal(0, supporters.getGuildTotalWarParty(PartyType.GuildTotalWarParty1).getMembers().Count(m => m != null));
        }

        [Fact]
        public void a_match_cancelled_before_the_rival_is_found_leaves_the_queue_and_a_later_request_finds_the_rival()
        {
            lobby();
            touch("DialogMenuManager.openPvPMenu", "HelpPage.gevClose");
            // The one-second sleep keeps the request queued, so the matcher is still looking when
            // the close is touched.
            string screen = touch("DialogPVP.gevPlayMatch", "gevYes", "sleep 1");
            Assert.Contains("Looking for a rival...", screen);
            screen = touch("PvPMatcher.closeClicked");
            Assert.Contains("Stop looking for a rival?", screen);
            screen = touch("gevYes");
            Assert.DoesNotContain("Looking for a rival...", screen);
            // After the cancel the PvP screen is back, with all five entries left, so the
            // cancelled request did not spend one.
            Assert.Contains("joinCount: 5/5", screen);

            // Past the queue's wait no rival comes for the request cancelled; a new request finds it after the wait.
            touch("sleep 3");
            // Three seconds later the cancelled request has brought no rival, so no multiplayer
            // connection exists.
            Assert.False(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);
            touch("DialogPVP.gevPlayMatch", "gevYes");
            // Straight after the new request nothing is connected yet; the match comes only after
            // the queue's wait.
            Assert.False(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);
            touch("sleep 3");
            Assert.True(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);
            // The found match moves the scene to the dual multiplayer stage.
            Assert.Equal(StageType.Value.MultiPlayDual, MonoSingleton<SceneManager>.instance.currentStageType);
        }
    }
}
