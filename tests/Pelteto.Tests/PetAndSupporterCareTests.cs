/*
 * Each test drives the host through touch command strings and checks two things: the screen text
 * each touch returns and the state of Account.instance afterwards. Most tests start from lobby().
 * Some create the account themselves so that GameServerStandIn can change the server side first.
 * Those tests make the change after "gevCreate" has made the account named Hero and before
 * "UICharacterSelect.gevStart" enters the game. The exp-tab tests share expTab and drag to fill
 * the two slots before each cash payment.
 */
using System.Linq;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // A pet let go, a supporter's max-grade reward, pet slots bought, a supporter summoned from a full compose stack, as the
    // README runs them, and the rules under them.
    public class PetAndSupporterCareTests : HostRun
    {
        /// <summary>
        /// These are data codes, compared with supporterCode, post itemCode and inventory amounts
        /// below.
        /// </summary>
        const uint Garrick = 67441665, Lumi = 67441921, LightStone = 151322625, SummonTicket = 151389510, PlainStone = 151322624, SummonStone = 151322825;

        [Fact]
        public void a_pet_let_go_leaves_the_list_for_light_stones()
        {
            lobby();
            // The first pet that is not the main pet is the one farewelled through card #2. It is
            // captured beforehand so its petId can be checked as gone afterwards.
            PetData second = Account.instance.petInventory.getPets().First(p => p != Account.instance.mainPet);
            string screen = touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed#2", "PetToolTip.gevGotoFarewell");
            // The farewell preview shows x2. The balance after the farewell is asserted to be
            // exactly that 2, starting from none.
            Assert.Contains("itemAmount: x2", screen);
            screen = touch("PetToolTip.gevFarewell");
            // There were two pets before, so one remains; 50 is the list's cap.
            Assert.Contains("petCount: 1/50", screen);
            Assert.False(Account.instance.petInventory.hasPet(second.petId));
            Assert.Equal(2u, Account.instance.lightStoneAmount);
        }

        [Fact]
        public void a_pet_in_a_slot_or_locked_is_not_let_go()
        {
            lobby();
            // The first card is the pet in a slot, so it is refused first. Then card #2 is locked
            // and refused as well.
            string screen = touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed", "PetToolTip.gevFarewell");
            Assert.Contains("messageLabel: A pet in a slot cannot be let go.", screen);
            screen = touch("gevOk", "PetCardGridItem.gevCardPressed#2", "PetToolTip.gevLock", "PetToolTip.gevFarewell");
            Assert.Contains("messageLabel: A locked pet cannot be let go.", screen);
            // Both refusals leave the count at 2/50 and pay no light stones.
            Assert.Contains("petCount: 2/50", screen);
            Assert.Equal(0u, Account.instance.lightStoneAmount);
        }

        // Lumi, the healer, has one step: it is her top, whose reward asks the cards of her step (none).
        [Fact]
        public void a_supporter_at_its_top_step_sends_its_reward_to_the_post_box()
        {
            lobby();
            // The supporter's code is passed as the command's argument, so her info tab opens
            // directly.
            string screen = touch("DialogMenuManager.openSupporterInfo 67441921 InfoTab");
            Assert.Contains("evolBtnLabel: Reward", screen);
            screen = touch("SupporterEvolView.gevEvolveSupporter", "gevYes");
            Assert.Contains("messageLabel: The reward has been sent to your post box.", screen);
            // Exactly one summon ticket post must exist: one reward, one post.
            Assert.Single(Account.instance.posts.FindAll(p => p.itemCode == (DataCode.Value)SummonTicket));
        }

        // Garrick at his third and top step: the reward takes its 10 cards; without them it is refused. His 10 spare cards and 20
        // more raise him (10 a step).
        [Fact]
        public void the_max_grade_reward_takes_the_top_steps_cards()
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            // His 10 spare cards plus these 20 make 30. The two evolutions take 10 each, leaving
            // 10 for the reward at the top step.
            GameServerStandIn.GiveSupporterCardsForTest("Hero", 67441665u, 20);
            touch("UICharacterSelect.gevStart", "DialogMenuManager.openSupporterInfo 67441665 InfoTab", "SupporterEvolView.gevEvolveSupporter", "gevYes",
                "DialogSupporterEvolutionResult.gevClose", "SupporterEvolView.gevEvolveSupporter", "gevYes", "DialogSupporterEvolutionResult.gevClose");
            // The Supporter is looked up once and the same reference is read again after the
            // reward, so its count is seen falling from 10 to 0.
            Supporter garrick = Account.instance.getSupporter((DataCode.Value)67441667);
            Assert.Equal(10, garrick.cardCount);
            string screen = touch("SupporterEvolView.gevEvolveSupporter", "gevYes");
            Assert.Contains("messageLabel: The reward has been sent to your post box.", screen);
            Assert.Equal(0, garrick.cardCount);
            // With 0 cards the second reward is refused, so the post box still holds a single
            // ticket.
            screen = touch("gevOk", "SupporterEvolView.gevEvolveSupporter");
            Assert.Contains("needs 10 more cards for the reward.", screen);
            Assert.Single(Account.instance.posts.FindAll(p => p.itemCode == (DataCode.Value)SummonTicket));
        }

        // The character slot's sub pet: the first slot, then the second, bought with cash; then the pet list opens.
        [Fact]
        public void pet_slots_are_bought_one_after_the_other_with_cash()
        {
            lobby();
            // The command's arguments pick the avatar, the party and the bag tab.
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "CharacterSlot.gevRightPet");
            Assert.Contains("titleLabel: Buy a Pet Slot", screen);
            Assert.Contains("costLabel: 100", screen);
            touch("gevPayment1");
            Assert.Equal(1, Account.instance.petSlot);
            screen = touch("CharacterSlot.gevRightPet");
            Assert.Contains("costLabel: 300", screen);
            screen = touch("gevPayment1");
            Assert.Equal(2, Account.instance.petSlot);
            // Cash starts at 1000 (the exp-rule test sees it untouched at 1000). After slots
            // costing 100 and 300: 1000 − 100 − 300 = 600.
            Assert.Equal(600u, Account.instance.cash);
            screen = touch("CharacterSlot.gevRightPet");
            // With both slots bought, the same touch opens the pet list instead of the buy box.
            Assert.Contains("petCount: 2/50", screen);
            // The slots bought come back with the account at the next login.
            touch("DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevLogout", "gevYes", "gevGuestLogin", "gevNextScene", "UICharacterSelect.gevStart");
            // After logout and a guest login the count is read from the freshly loaded account,
            // not the earlier one.
            Assert.Equal(2, Account.instance.petSlot);
        }

        // Garrick's ten spare cards (a new account's, with their plain stones) fill the normal grade's compose stack; the full
        // stack and the account's five summon stones call Brannoc, a supporter of the masterpiece grade.
        [Fact]
        public void a_full_compose_stack_summons_a_supporter_of_the_next_grade()
        {
            lobby();
            touch("DialogMenuManager.openCompose", "DialogCompose.gevNormalCompose", "ComposePopup.gevAutoSelect");
            // The first compose only moves the auto-selected cards into the stack, filling it to
            // 10/10.
            string screen = touch("ComposePopup.gevCompose");
            Assert.Contains("stackLabel: 10/10", screen);
            // The second compose on the full stack summons. It empties the stack and uses up all
            // five summon stones, so both read 0.
            screen = touch("ComposePopup.gevCompose");
            Assert.NotNull(Account.instance.getSupporter((DataCode.Value)67457030));
            Assert.Equal(0, Account.instance.getComposeStack(ItemGrade.Value.Normal));
            Assert.Equal(0, Account.instance.inventory.getItemAmount((DataCode.Value)SummonStone));
            Assert.Contains("Brannoc", screen);
        }

        [Fact]
        public void a_full_compose_stack_is_not_summoned_without_its_summon_stones()
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            // One of the account's five summon stones gone.
            GameServerStandIn.GiveItemForTest("Hero", SummonStone, 0, -1);
            touch("UICharacterSelect.gevStart", "DialogMenuManager.openCompose", "DialogCompose.gevNormalCompose", "ComposePopup.gevAutoSelect", "ComposePopup.gevCompose");
            string screen = touch("ComposePopup.gevCompose");
            Assert.Contains("messageLabel: Not enough summon stones.", screen);
            Assert.Null(Account.instance.getSupporter((DataCode.Value)67457030));
            // The refused summon leaves the stack full at 10 and adds no supporter.
            Assert.Equal(10, Account.instance.getComposeStack(ItemGrade.Value.Normal));
        }

        // The host's drag of a supporter's card in the list onto a slot of the exp tab.
        static string drag(uint supporter, int slot) => "drag SupporterDragDropItem#" + (System.Array.FindIndex(UnityEngine.Object.FindObjectsOfType(typeof(SupporterDragDropItem)),
            o => (uint)((SupporterDragDropItem)o).supporterCode == supporter) + 1) + " TeamMemberInfo#" + slot;

        // Garrick given 500 exp (the large exp potions, level 3), then the party screen's exp tab with Garrick and Lumi dragged into
        // its two slots.
        static string expTab(bool potion = true)
        {
            lobby();
            // With potion false Garrick keeps his starting exp, equal to Lumi's, which the
            // exchange refusal relies on.
            if (potion)
                touch("DialogMenuManager.openInventory 67441665 NormalParty1 InfoTab", "CharacterStatusView.gevOpenExpPotionDialog", "ExpPotionItem.gevMaximumButton",
                    "DialogExpPotion.gevUse", "gevOk", "DialogGameInfoUI.gevClose");
            touch("DialogMenuManager.openSupporter NormalParty1", "DialogPartyManagement.gevCategoryExpChange");
            // Garrick goes into slot 1 and Lumi into slot 2, so Garrick is the source of a move.
            touch(drag(Garrick, 1));
            return touch(drag(Lumi, 2));
        }

        [Fact]
        public void a_supporters_exp_moves_to_the_other_for_cash()
        {
            expTab();
            Supporter garrick = Account.instance.getSupporter((DataCode.Value)Garrick), lumi = Account.instance.getSupporter((DataCode.Value)Lumi);
            string screen = touch("DialogPartyManagement.gevExpMovement", "ExpChangePopup.gevPaymentCash");
            // The preview shows Lumi going from level 1 to 3 with Garrick's 500 exp.
            Assert.Contains("avatarlevel: Lv1 > Lv[00FF00]3[-]", screen);
            Assert.Contains("cost: 100", screen);
            // The wait of 8 lets the paid move finish before its results are read.
            touch("ExpChangePayBox.gevReqExpChange", "wait 8");
            // All 500 exp moves: Garrick goes 500 → 0 and Lumi 0 → 500, at level 3. The payment is
            // 1000 − 100 = 900.
            Assert.Equal(0ul, garrick.currentExperience);
            Assert.Equal(500ul, lumi.currentExperience);
            Assert.Equal(3, lumi.currentLevel);
            Assert.Equal(900u, Account.instance.cash);
        }

        [Fact]
        public void two_supporters_exchange_their_exp_for_cash()
        {
            expTab();
            // Swapping Garrick's 500 with Lumi's 0 ends in the same amounts as a move, for the
            // same 100 cash.
            touch("DialogPartyManagement.gevExpExchange", "ExpChangePopup.gevPaymentCash", "ExpChangePayBox.gevReqExpChange", "wait 8");
            Assert.Equal(0ul, Account.instance.getSupporter((DataCode.Value)Garrick).currentExperience);
            Assert.Equal(500ul, Account.instance.getSupporter((DataCode.Value)Lumi).currentExperience);
            Assert.Equal(900u, Account.instance.cash);
        }

        [Fact]
        public void exp_is_not_exchanged_between_equal_exps_nor_moved_from_none_nor_without_two_supporters()
        {
            // No potion is used, so the two supporters' exps are equal.
            string screen = expTab(false);
            screen = touch("DialogPartyManagement.gevExpExchange", "ExpChangePopup.gevPaymentCash", "ExpChangePayBox.gevReqExpChange");
            Assert.Contains("messageLabel: The two supporters have the same EXP.", screen);
            touch("gevOk", "ExpChangePayBox.gevClose", "ExpChangePopup.gevClose");
            // The supporters are dragged into the slots again before the move is tried.
            touch(drag(Garrick, 1));
            touch(drag(Lumi, 2));
            screen = touch("DialogPartyManagement.gevExpMovement", "ExpChangePopup.gevPaymentCash", "ExpChangePayBox.gevReqExpChange");
            Assert.Contains("has no EXP to move.", screen);
            // The move opened after the popups close is refused for its slots.
            screen = touch("gevOk", "ExpChangePayBox.gevClose", "ExpChangePopup.gevClose", "DialogPartyManagement.gevExpMovement");
            Assert.Contains("messageLabel: Put two supporters in the slots first.", screen);
            // Each refusal is made before payment, so cash stays at its starting 1000.
            Assert.Equal(1000u, Account.instance.cash);
        }
    }
}
