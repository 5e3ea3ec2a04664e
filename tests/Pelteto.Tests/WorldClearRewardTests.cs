using System.Linq;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // The world map's clear rewards, from the avatar's cleared stages on the game server, through the host.
    public class WorldClearRewardTests : HostRun
    {
        // Region 1 of the first nation, stages 1 to 7, at VeryHard (scene_table's stages): the seven clears the first triple star step asks.
        static readonly uint[] veryHardClears = Enumerable.Range(1, 7).Select(s => 0x32010130u | (uint)s).ToArray();

        static void heroAtCharacterSelect()
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
        }

        [Fact]
        public void the_world_clear_reward_is_received_for_the_nations_very_hard_clears_once()
        {
            heroAtCharacterSelect();
            foreach (uint code in veryHardClears)
                GameServerStandIn.ClearStageForTest("Hero", code);
            touch("UICharacterSelect.gevStart");
            string screen = touch("DialogMenuManager.openWorldMap Mission", "DialogWorldMap.gevToggleRewardInfo");
            Assert.Contains("starCountLabel: 7 / 7", screen);

            screen = touch("DialogWorldMap.gevReceiveTripleStarReward");
            Assert.Contains("The reward has been sent to your post box.", screen);
            screen = touch("gevOk");
            Assert.Contains("starCountLabel: Complete", screen);

            // Back at the avatar's select, the steps taken come from the server: the step stays complete.
            touch("DialogGameInfoUI.gevClose", "gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Contains("starCountLabel: Complete", touch("DialogMenuManager.openWorldMap Mission", "DialogWorldMap.gevToggleRewardInfo"));
        }

        [Fact]
        public void a_world_clear_reward_not_reached_is_refused()
        {
            heroAtCharacterSelect();
            touch("UICharacterSelect.gevStart");
            string screen = touch("DialogMenuManager.openWorldMap Mission", "DialogWorldMap.gevToggleRewardInfo");
            Assert.Contains("starCountLabel: 0 / 7", screen);
            screen = touch("DialogWorldMap.gevReceiveTripleStarReward");
            Assert.Contains("Clear more Very Hard stages in this kingdom to receive that reward.", screen);
        }

        [Fact]
        public void the_first_tutorial_skipped_is_kept_by_the_game_server_and_brought_back_with_the_account()
        {
            heroAtCharacterSelect();
            Assert.False(Account.instance.isPlayedTutorial(Protocol.TutorialCategory.Basic));
            touch("UICharacterSelect.gevStart", "DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes", "TutorialSkip.OnClick", "gevYes");

            // The game started again on this device (nothing kept in memory): the account brings the tutorial's record.
            touch("DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevLogout", "gevYes");
            Account.destroy();
            touch("gevGuestLogin", "gevNextScene");
            Assert.True(Account.instance.isPlayedTutorial(Protocol.TutorialCategory.Basic));
            string screen = touch("UICharacterSelect.gevStart", "DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes", "TutorialSkip.OnClick");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_skip_played_basic_tutorial"), screen);
        }
    }
}
