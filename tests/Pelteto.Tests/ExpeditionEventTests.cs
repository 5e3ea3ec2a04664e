using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // An expedition's battle events, from the expedition list through the host and the server stand-ins.
    public class ExpeditionEventTests : HostRun
    {
        const DataCode.Value eventStage = (DataCode.Value)838926618; // expedition 1-1's stage_1

        // Hero sent to Mossy Woods (its stage 7 cleared on the server); its events at the start, ten and twenty minutes on.
        static string heroSent()
        {
            lobby();
            GameServerStandIn.ClearStageForTest("Hero", 838926615);
            return touch("DialogMenuManager.openExpedition", "DialogExpeditionRegister.gevAvatarTab", "ExpeditionSelectCardGridItem.gevClicked#1",
                "DialogExpeditionRegister.gevSendExpedition");
        }

        static string message(int index) => "messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + index));

        [Fact]
        public void an_expeditions_first_battle_event_is_fought_and_won_once()
        {
            Assert.Contains("Avatar: Hero", heroSent());
            Expedition expedition = Account.instance.expeditions[0];
            Assert.Equal(ExpeditionEventType.Battle1, expedition.events[0].type);

            string screen = touch("DialogExpedition.gevEvent1 0");
            Assert.Contains("title: Goblin Den", screen);
            Assert.Contains("monsterName: Goblin", screen);

            touch("DialogExpeditionBattleInfo.gevStart", "gevYes", "wait 30");
            Assert.Equal(eventStage, MonoSingleton<SceneManager>.instance.currentSceneCode);
            Assert.Equal(expedition.expeditionKey, Account.instance.activeAvatar.expeditionKey);
            // Won: the stage's exp and gold, shown by the result.
            screen = touch("GuiAnimationEventHandler.gavEvent");
            Assert.Contains("total: 100", screen);

            // The result returns to the expedition list; the event won, its start is refused again.
            screen = touch("ClearResultMenu.gevLobby");
            Assert.Equal(0, Account.instance.activeAvatar.expeditionKey);
            Assert.Contains("Name: Mossy Woods\nAvatar: Hero", screen);
            Assert.Contains(message(1592), touch("DialogExpedition.gevEvent1 0", "DialogExpeditionBattleInfo.gevStart", "gevYes"));
        }

        [Fact]
        public void an_event_before_its_time_is_refused()
        {
            heroSent();
            Assert.Contains(message(1591), touch("DialogExpedition.gevEvent2 0", "DialogExpeditionBattleInfo.gevStart", "gevYes"));
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
        }
    }
}
