using System;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // PvP tickets (bought once none is left, refilled while the device waits) and the raid ranking's weekly reward.
    public class PvPTicketAndRaidRewardTests : HostRun
    {
        public PvPTicketAndRaidRewardTests() => outOfClosedHours();

        static string openPvP()
        {
            lobby();
            return touch("DialogMenuManager.openPvPMenu", "HelpPage.gevClose");
        }

        static string playMatch() => touch("DialogPVP.gevPlayMatch", "gevYes", "sleep 3", "wait 60", "gevOk");

        [Fact]
        public void with_no_ticket_left_a_ticket_is_bought_for_the_pvp_fee_and_the_match_played()
        {
            openPvP();
            for (int i = 0; i < 5; i++)
                playMatch();
            uint subCash = Account.instance.subCash;
            string screen = touch("DialogPVP.gevPlayMatch", "gevYes");
            Assert.Contains("joinCount: 0/5", screen);
            Assert.Contains("descLabel: You have no PvP tickets left. Buy one?", screen);

            // Paid in sub-cash (cost.pvp.subcash): the ticket bought is taken at once by the match.
            screen = touch("gevPayment1", "sleep 3", "wait 60");
            Assert.Contains("the match against", screen);
            Assert.Equal(subCash - 10, Account.instance.subCash);
            Assert.Equal(0, Account.instance.pvpRankInfo.ticket);
        }

        [Fact]
        public void spent_tickets_come_back_while_the_device_waits()
        {
            openPvP();
            playMatch();
            string screen = playMatch();
            Assert.Contains("joinCount: 3/5", screen);

            // An hour away (the app in the background): back, the server's clock synced, the PvP menu asks the short record,
            // two tickets refilled (one each 30 minutes).
            touch("DialogGameInfoUI.gevClose");
            GameServerStandIn.ClockForwardForTest(60);
            touch("GameManager.OnApplicationPause True", "GameManager.OnApplicationPause False");
            screen = touch("DialogMenuManager.openPvPMenu");
            Assert.Contains("joinCount: 5/5", screen);
            Assert.Equal(40u, Account.instance.pvpRankInfo.score);
        }

        [Fact]
        public void a_won_raid_week_pays_its_rank_in_raid_coins_once()
        {
            lobby();
            touch("DialogMenuManager.openRaid", "HelpPage.gevClose", "DialogMultiPlayRaid.gevEnter", "DialogMultiPlayRaidLobby.gevStartMatching");
            touch("wait 90", "GuiAnimationEventHandler.gavEvent", "wait 5");

            // The week over: the raid screen opened again finds a new week (no score yet) and last week's reward waiting.
            GameServerStandIn.RaidWeekEndForTest();
            string screen = touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openRaid");
            Assert.Contains("raidScore: 0", screen);
            Assert.True(Account.instance.raidRankInfo.isReward);
            uint coins = Account.instance._raidCoin;
            screen = touch("DialogMultiPlayRaid.gevRaidRankReward");
            Assert.Contains("rewardDesc: Last week:Rank 1 (100%)", screen);
            Assert.Contains("message: Raid coin X 300", screen);
            Assert.Equal(coins + 300, Account.instance._raidCoin);
            Assert.False(Account.instance.raidRankInfo.isReward);

            screen = touch("AttendanceAndPvPReward.gevClose", "DialogMultiPlayRaid.gevRaidRankReward");
            Assert.Contains("No raid ranking reward to receive yet.", screen);
        }

        [Fact]
        public void a_raid_week_without_a_raid_won_pays_nothing()
        {
            lobby();
            GameServerStandIn.RaidWeekEndForTest();
            string screen = touch("DialogMenuManager.openRaid", "HelpPage.gevClose", "DialogMultiPlayRaid.gevRaidRankReward");
            Assert.Contains("No raid ranking reward to receive yet.", screen);
        }
    }
}
