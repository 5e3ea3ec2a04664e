using System;
using System.Linq;
using Pelteto.Protocol;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // PvP from the lobby: the record and the league ranking from the game server, matching through the match server stand-in.
    public class MultiTests : HostRun
    {
        public MultiTests() => outOfClosedHours();

        static string openPvP()
        {
            lobby();
            return touch("DialogMenuManager.openPvPMenu", "HelpPage.gevClose");
        }

        [Fact]
        public void pvp_shows_the_record_and_ranking_and_a_match_with_a_rival_opens_the_room_and_its_stage()
        {
            string screen = openPvP();
            Assert.Contains("joinCount: 5/5", screen);
            Assert.Contains("lblRank: Rank -", screen);

            screen = touch("DialogPVP.gevTabRank");
            Assert.Contains("name: Brannoc", screen);
            Assert.Contains("point: 120 pts", screen);
            // The rank tab shown again lists each rival once.
            screen = touch("DialogPVP.gevTabMatch", "DialogPVP.gevTabRank");
            Assert.Single(screen.Split('\n'), line => line == "name: Brannoc");

            // One supporter only: the player is asked, says yes, and the rival of the league nearest in score (Ysolde) is found.
            screen = touch("DialogPVP.gevTabMatch", "DialogPVP.gevPlayMatch");
            Assert.Contains("Not every supporter slot is filled", screen);
            touch("gevYes", "sleep 3");
            Assert.True(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);
            Assert.True(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isHost);
            Assert.NotNull(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.getGameUserInfo((AvatarId)900002ul));
            // The room loads the arena.
            Assert.Equal(StageType.Value.MultiPlayDual, MonoSingleton<SceneManager>.instance.currentStageType);
        }

        [Fact]
        public void a_pvp_match_is_fought_in_the_arena_and_its_win_recorded()
        {
            openPvP();
            touch("DialogPVP.gevPlayMatch", "gevYes", "sleep 3");
            // The two players fight over the frames; the rival's death wins the match, reported to the room.
            string screen = touch("wait 60");
            Assert.Contains("You won the match against Ysolde! Score: 20 pts", screen);
            Assert.False(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);

            screen = touch("gevOk");
            Assert.Contains("winCount: 1", screen);
            Assert.Contains("battlePoint: 20", screen);
            Assert.Contains("joinCount: 4/5", screen);
        }

        [Fact]
        public void a_match_cancelled_while_no_rival_waits_leaves_the_queue_and_closes_the_box()
        {
            openPvP();
            GameServerStandIn.PvPRivalsBusyForTest();
            string screen = touch("DialogPVP.gevPlayMatch", "gevYes");
            Assert.Contains("Looking for a rival...", screen);

            screen = touch("PvPMatcher.closeClicked");
            Assert.Contains("Stop looking for a rival?", screen);
            screen = touch("gevYes");
            Assert.DoesNotContain("Looking for a rival...", screen);
            Assert.False(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isConnected);

            // Cancelled again: the server no longer holds the player in its queue.
            screen = touch("DialogPVP.gevCancelMatch");
            Assert.Contains("You are not waiting for a match.", screen);
        }

        static string openRaidLobby()
        {
            lobby();
            touch("DialogMenuManager.openRaid", "HelpPage.gevClose");
            return touch("DialogMultiPlayRaid.gevEnter");
        }

        [Fact]
        public void a_raid_lobby_is_filled_by_waiting_raiders_withdrawn_and_started_with_a_full_party()
        {
            // The raiders the game server keeps waiting join the lobby the player makes.
            string screen = openRaidLobby();
            Assert.Contains("memberNames1: Hero", screen);
            Assert.Contains("memberNames4: Tamsin", screen);

            // Withdrawn: the lobby closes and its raiders wait again, joining the next lobby.
            screen = touch("DialogGameInfoUI.gevClose");
            Assert.DoesNotContain("memberNames1", screen);
            screen = touch("DialogMultiPlayRaid.gevEnter");
            Assert.Contains("memberNames2: Corwin", screen);

            // Started with the party full: the room of the raid's scene.
            touch("DialogMultiPlayRaidLobby.gevStartMatching");
            Assert.Equal(StageType.Value.MultiPlayRaid, MonoSingleton<SceneManager>.instance.currentStageType);
            Assert.True(MonoSingleton<Pelteto.Multi.MultiPlayManager>.instance.isHost);
            // The room's prepare and start: the party's raid is played.
            Assert.True(PlayManager.instance.isPlaying);
        }

        [Fact]
        public void a_raid_party_fights_the_goblin_king_and_its_win_gives_the_reward_and_a_rank()
        {
            openRaidLobby();
            touch("DialogMultiPlayRaidLobby.gevStartMatching");
            // The party of four in the hall: the three raiders run by the host as bots beside the player, the boss ahead.
            Assert.Equal(4, PlayManager.instance.entities.Values.Count(e => e is Player));

            // The party fights the goblin king over the frames; its fall is reported to the room, which gives the share.
            string screen = touch("wait 90", "ClearRankReport.showRaidExpGain");
            Assert.Contains("expLabel: 60", screen);
            Assert.Contains("raidPoint: Raid score:100", screen);

            // Back to the raid screen with the score and rank; the ranking lists the account.
            screen = touch("GuiAnimationEventHandler.gavEvent", "wait 5");
            Assert.Contains("raidScore: 100", screen);
            Assert.Contains("raidRank: Rank 1(100.00%)", screen);
            screen = touch("DialogMultiPlayRaid.gevRaidRank");
            Assert.Contains("nicknameLabel: Hero", screen);
            Assert.Contains("battleCountLabel: 1", screen);
        }

        [Fact]
        public void before_a_raid_is_won_the_ranking_holds_no_rank_and_pays_no_reward()
        {
            lobby();
            string screen = touch("DialogMenuManager.openRaid", "HelpPage.gevClose", "DialogMultiPlayRaid.gevRaidRankReward");
            Assert.Contains("No raid ranking reward to receive yet.", screen);
            screen = touch("gevOk", "DialogMultiPlayRaid.gevRaidRank", "DialogRaidRank.gevMyRankPage");
            Assert.Contains("You have no raid rank yet.", screen);
        }

        [Fact]
        public void a_message_in_the_raid_lobby_is_the_partys_chat()
        {
            openRaidLobby();
            string screen = touch("DialogGameInfoUI.gevOpenChatDialog", "input chatInput Ready when you are", "gevSend");
            Assert.Contains("nickName: [37D7EF]［Party］[-][5CFF29]Hero[-]", screen);
            Assert.Contains("message: Ready when you are", screen);
        }

        [Fact]
        public void a_raid_party_that_is_not_full_does_not_start()
        {
            openRaidLobby();
            string screen = touch("DialogMultiPlayRaidLobby.gevKick 2");
            Assert.Contains("memberNames3: Tamsin", screen);
            Assert.DoesNotContain("Elspeth", screen);

            screen = touch("DialogMultiPlayRaidLobby.gevStartMatching");
            Assert.Contains("The party is not full yet.", screen);
            Assert.NotEqual(StageType.Value.MultiPlayRaid, MonoSingleton<SceneManager>.instance.currentStageType);
        }

        static string openTotalWar()
        {
            lobby();
            return touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose");
        }

        [Fact]
        public void the_total_war_lobby_lists_ten_challengers_and_shows_a_challengers_teams()
        {
            // The game server's players first, then the bots of each place's difficulty.
            string screen = openTotalWar();
            Assert.Contains("name: Brannoc", screen);
            Assert.Contains("name: Bandit Troop 10", screen);
            Assert.Contains("_teamName: Third Team", screen);

            screen = touch("TotalWarChallengerIcon.gevOpenChallengerPopup");
            Assert.Contains("_challengerName: Brannoc", screen);
            Assert.Contains("levelLabel: Lv5", screen);
        }

        [Fact]
        public void a_total_war_with_a_team_that_is_not_full_sends_the_player_to_the_party_editor()
        {
            openTotalWar();
            string screen = touch("TotalWarChallengerIcon.gevOpenChallengerPopup", "TotalWarChallengerPopup.gevGoTotalWar");
            Assert.Contains("Every team needs five supporters before the war.", screen);
            screen = touch("gevOk");
            Assert.Contains("_teamNameLabel: First Team", screen);
            Assert.Contains("hasCardCount: Supporters : 15", screen);
            Assert.NotEqual(StageType.Value.TotalWar, MonoSingleton<SceneManager>.instance.currentStageType);
        }
    }
}
