/*
 * Runs supporter growth through the host: raising a grade, resetting it, exchanging cards for
 * essence, raising the active skill, and taking a friend's supporter into a stage. Each test
 * checks both the screen text and Account.instance, where supporters are looked up by the data
 * code of their current grade. guard and healer are the supporters' data codes, and step maps a
 * grade to guard's code for that step.
 */
using Xunit;

namespace Pelteto.Tests
{
    // Supporter growth as the README runs it: a supporter's grade raised with its cards, and reset with its cards back; its
    // cards exchanged for essence and its skill raised with it; a friend's supporter taken into a stage.
    public class SupporterGrowthTests : HostRun
    {
        static readonly DataCode.Value guard = (DataCode.Value)((4 << 24) | (1300 << 8) | 1);

        static readonly DataCode.Value healer = (DataCode.Value)((4 << 24) | (1301 << 8) | 1);

        /// <summary>
        /// step(1) is guard itself and step(2) is guard + 1, so each grade of a supporter has the
        /// next code in order.
        /// </summary>
        static DataCode.Value step(int n) => (DataCode.Value)((int)guard - 1 + n);

        [Fact]
        public void a_supporter_is_raised_a_grade_for_the_cards_of_its_step_and_shown_before_and_after()
        {
            enterLobby();
            // Opening the supporter info and pressing evolve asks for confirmation before anything
            // changes.
            string screen = touch("DialogMenuManager.openSupporterInfo 67441665 InfoTab", "SupporterEvolView.gevEvolveSupporter");
            Assert.Contains(L10n.getText("txt_msg_do_gradeup"), screen);

            // After confirming, the supporter is held under its step 2 code and is still the main
            // supporter.
            screen = touch("gevYes");
            Assert.Contains("menuTitle: " + L10n.getText("txt_ui_succeed_evolute"), screen);
            Assert.Contains("resultMessage: " + string.Format(L10n.getText("txt_msg_succeed_evolute"), 2), screen);
            Assert.NotNull(Account.instance.getSupporter(step(2)));
            Assert.Equal(step(2), Singleton<SupporterManager>.instance.mainSupporter.dataCode);

            // The first step took the guard's 10 spare cards (a new account's); the next step asks 10 more.
            screen = touch("DialogSupporterEvolutionResult.gevClose", "SupporterEvolView.gevEvolveSupporter");
            // The guard has 0 cards left, short of the 10 the next step needs, so evolving is
            // refused with the supporter named.
            Assert.Contains("supporterCardAmount: 0 / 10", screen);
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_cant_evolute_cardcount_2"), "[FFFFFF]" + L10n.getDataCodeName(guard) + "[-]", 10), screen);
        }

        [Fact]
        public void a_grade_reset_brings_the_supporter_back_to_its_first_step_with_the_cards_of_its_steps()
        {
            enterLobby();
            touch("DialogMenuManager.openSupporterInfo 67441665 InfoTab", "SupporterEvolView.gevEvolveSupporter", "gevYes", "DialogSupporterEvolutionResult.gevClose");
            // Cards are added on the server and to the client's supporter alike, so both agree
            // when the second evolve spends them.
            StandIns.GameServerStandIn.GiveSupporterCardsForTest("Hero", (uint)step(2), 10);
            Account.instance.getSupporter(step(2)).increaseCardCount(10);
            touch("SupporterEvolView.gevEvolveSupporter", "gevYes", "DialogSupporterEvolutionResult.gevClose");
            // After the second evolve the supporter is at step 3 with no cards left.
            Supporter supporter = Account.instance.getSupporter(step(3));
            Assert.Equal(step(3), supporter.dataCode);
            Assert.Equal(0, supporter.cardCount);

            // The cards of its two steps below, 10 each, come back.
            string screen = touch("SupporterEvolView.gevRevertEvolvedCards");
            Assert.Contains(L10n.getText("txt_supporter_evolve_revert_cards"), screen);
            screen = touch("gevPayment1");
            Assert.Equal(guard, Account.instance.getSupporter(guard).dataCode);
            Assert.Contains("supporterCardAmount: 20 / 10", screen);
            Assert.Equal(100000u, Account.instance.gold);

            // At its first step there is nothing to reset.
            screen = touch("SupporterEvolView.gevRevertEvolvedCards");
            Assert.Contains("messageLabel: " + L10n.getText("txt_warning_supporter_not_evolved"), screen);
        }

        [Fact]
        public void a_supporters_spare_cards_are_exchanged_for_the_essence_of_its_element()
        {
            enterLobby();
            // The exchange popup shows the guard's 10 cards and the essence of its element, code
            // (9 << 24) | (5 << 16).
            string screen = touch("DialogMenuManager.openSupporterInfo 67441665 InfoTab", "SupporterEvolView.gevExchangeToEssence");
            Assert.Contains("cardCount: 10", screen);
            DataCode.Value essence = (DataCode.Value)((9 << 24) | (5 << 16));
            Assert.Contains("essenceName: " + L10n.getDataCodeName(essence), screen);

            // Five essence a card of the first grade, beside the new account's 10; the supporter panel reloaded, its popups hidden.
            screen = touch("ExchangeCardsToEssencePopup.gevExchange");
            Assert.DoesNotContain("essenceCount:", screen);
            Assert.Equal(60, Account.instance.inventory.getConsumeItemAmount(essence));
            Assert.Equal(0, Account.instance.getSupporter(guard).cardCount);

            // No spare card left: refused.
            screen = touch("SupporterEvolView.gevExchangeToEssence");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_warning_essence_not_enough_cards"), "[FFFFFF]" + L10n.getDataCodeName(guard) + "[-]"), screen);
        }

        [Fact]
        public void a_supporters_active_skill_is_raised_with_essence_and_refused_without_enough()
        {
            enterLobby();
            // The exchange runs first so that 60 essence is on hand.
            touch("DialogMenuManager.openSupporterInfo 67441665 InfoTab", "SupporterEvolView.gevExchangeToEssence", "ExchangeCardsToEssencePopup.gevExchange");

            // 60 essence: level 2 asks 10, level 3 another 20, level 4 another 40.
            string screen = touch("SupporterEvolView.gevShowSkillLevelUpUI", "SupporterSkillLevelUpPopup.gevAddition", "SupporterSkillLevelUpPopup.gevAddition",
                "SupporterSkillLevelUpPopup.gevAddition");
            // Three additions aim for level 4, which costs 10 + 20 + 40 = 70 in all, more than the
            // 60 held, so applying is refused for lack of neutral essence.
            Assert.Contains("targetUseCounts: Lv4", screen);
            screen = touch("SupporterSkillLevelUpPopup.gevApplyLevelUp");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_warning_essence_not_enough_type"), L10n.getDataCodeName((DataCode.Value)((9 << 24) | (5 << 16))), ContentHelper.Etc.getElementName(ElementType.neutral, true)), screen);

            // Two subtractions bring the target back to level 2, which costs 10 and leaves 50.
            screen = touch("gevOk", "SupporterSkillLevelUpPopup.gevSubtraction", "SupporterSkillLevelUpPopup.gevSubtraction", "SupporterSkillLevelUpPopup.gevApplyLevelUp", "gevPayment1");
            Assert.Equal(2, Account.instance.getSupporter(guard).activeSkill.level);
            Assert.Equal(50, Account.instance.inventory.getConsumeItemAmount((DataCode.Value)((9 << 24) | (5 << 16))));
            Assert.Contains("level: [FFFFFF]2[-]", screen);
        }

        [Fact]
        public void a_friends_supporter_is_chosen_on_the_stage_info_taken_into_the_stage_and_then_rests()
        {
            enterLobby();
            // Mira is befriended first, since only friends' supporters are offered.
            touch("DialogMenuManager.openFriends", "gevTabAcceepFriends", "DialogFriendsItem.gevAcceptFriend#2", "gevYes");
            // From the mission map, a stage's friend supporter button lists Mira's healer.
            string screen = touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "AddFriendSupporterButton.gevClicked");
            Assert.Contains("Name: " + L10n.getDataCodeName(healer), screen);

            // Mira's healer, the only friend's supporter: its row's button.
            screen = touch("UIButton.OnClick#11");
            Assert.Contains("supporterName: " + L10n.getDataCodeName(healer), screen);
            Assert.Contains("battlePower: 120", screen);
            Assert.True(Account.instance.canUseFriendSupporter());

            // The stage is played to its end and the player returns to the lobby.
            touch("StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            touch("WorldMapStageButton.gevClicked", "AddFriendSupporterButton.gevClicked");
            // The healer now has a cooldown, so no friend's supporter is usable and the popup's
            // button is disabled.
            Assert.True(Account.instance.friendSupporterList[0].hasCoolTime);
            Assert.False(Account.instance.hasFriendSupporterData());
            Assert.False(UnityEngine.Object.FindObjectOfType<FriendSupporterPopup>().GetComponentInChildren<UIButton>().isEnabled);
        }
    }
}
