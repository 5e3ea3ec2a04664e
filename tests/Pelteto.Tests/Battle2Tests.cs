using System.Linq;
using Pelteto.Protocol;
using Xunit;

namespace Pelteto.Tests
{
    // The tutorial stage from the world map, through the host.
    public class Battle2Tests : HostRun
    {
        // The world map's tutorial button (after the seven stage buttons), its replay confirmed: the tutorial stage.
        static string enterTutorial()
        {
            enterLobby();
            return touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes");
        }

        [Fact]
        public void the_tutorial_stage_steps_through_its_table_with_its_waves_and_ends_with_its_reward()
        {
            string screen = enterTutorial();
            Assert.Equal(SceneType.Tutorial, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.Contains("message: " + L10n.getDataCodeDesc(TutorialCode.makeTutorialCode(1, 0, 0)), screen);
            Assert.True(MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.Basic));

            // A touch starts the first wave; its end (the trigger) the second; the stage's clear the last step.
            screen = touch("TutorialDim.OnClick", "wait 20");
            Assert.True(WaveManager.waves.Values.All(w => w.isCompleted));
            Assert.Equal(3, MonoSingleton<TutorialController>.instance.currStepIndex);
            Assert.Contains("message: " + L10n.getDataCodeDesc(TutorialCode.makeTutorialCode(1, 0, 3)), screen);

            touch("TutorialDim.OnClick", "HudController.gevCloseTutorialReward");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(Account.instance.isPlayedTutorial(TutorialCategory.Basic));
            Assert.Equal(100500u, Account.instance.gold);
            Assert.False(MonoSingleton<TutorialManager>.instance.isPlaying());
        }

        [Fact]
        public void the_tutorial_skipped_counts_as_played_with_no_reward_and_the_party_given_back()
        {
            enterLobby();
            var supporters = Account.instance.copySupporters().Values.ToList();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked#8", "gevYes");
            Assert.NotEqual(supporters, Account.instance.copySupporters().Values.ToList());
            string screen = touch("TutorialSkip.OnClick");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_question_skip_basic_tutorial"), screen);
            Assert.True(PlayManager.instance.isPaused);

            touch("gevYes");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(Account.instance.isPlayedTutorial(TutorialCategory.Basic));
            Assert.Equal(100000u, Account.instance.gold);
            Assert.Equal(supporters, Account.instance.copySupporters().Values.ToList());
        }
    }
}
