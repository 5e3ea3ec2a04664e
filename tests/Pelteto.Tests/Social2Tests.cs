using System.Linq;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // Expeditions, the guild hall and its shop, relationships and the fish bowl list from the lobby, through the host and the
    // server stand-ins.
    public class Social2Tests : HostRun
    {
        const uint firstRegionLastStage = 838926615; // stage 1-1-7, normal

        // The lobby, in English.
        static void lobby()
        {
            touch("input langPopupList en", "gevLanguageChanged");
            enterLobby();
        }

        [Fact]
        public void expedition_a_supporter_and_the_avatar_sent_to_a_region_whose_last_stage_is_cleared()
        {
            lobby();
            GameServerStandIn.ClearStageForTest("Hero", firstRegionLastStage);
            // No screen asks for the avatar's cleared stages from the server yet: the test asks, as the game's own request.
            Account.instance.activeAvatar.reqClearStateList();
            Host.Program.Settle();
            Assert.Equal(257, Account.instance.clearedRegion);

            string screen = touch("DialogMenuManager.openExpedition", "ExpeditionSelectCardGridItem.gevClicked#1", "DialogExpeditionRegister.gevAvatarTab",
                "ExpeditionSelectCardGridItem.gevClicked#1");
            Assert.Contains("expeditionCount: 2 / 10", screen);
            Assert.Contains("regionName: Mossy Woods", screen);

            screen = touch("DialogExpeditionRegister.gevSendExpedition");
            Assert.Contains("Name: Mossy Woods\nAvatar: Hero\nTime: 00:29:", screen);
            Assert.Contains("Name: Mossy Woods\nAvatar: Garrick\nTime: 00:29:", screen);
            Assert.Equal(2, Account.instance.expeditions.Count);
            Assert.Single(Account.instance.expeditions, e => e.avatarId == 0 && e.npcCode != 0);
        }

        [Fact]
        public void expedition_without_members_sends_nothing_and_a_locked_region_is_refused()
        {
            lobby();
            string screen = touch("DialogMenuManager.openExpedition", "DialogExpeditionRegister.gevSendExpedition");
            Assert.Contains("expeditionCount: 0 / 10", screen);
            Assert.Empty(Account.instance.expeditions);

            screen = touch("ExpeditionSelectCardGridItem.gevClicked#1", "DialogExpeditionRegister.gevSendExpedition");
            Assert.Contains("The region opens once its last stage is cleared.", screen);
            touch("gevOk");
            Assert.Empty(Account.instance.expeditions);
        }
    }
}
