using Xunit;

namespace Pelteto.Tests
{
    // Summons and pet growth as the README runs them: supporter summons bought in gold or cash, pets mixed.
    public class SummonTests : HostRun
    {
        static readonly DataCode.Value fenna = (DataCode.Value)((4 << 24) | (1350 << 8) | 1);

        [Fact]
        public void a_supporter_summon_paid_in_gold_calls_a_new_supporter_and_one_paid_in_cash_a_card_of_one_held()
        {
            enterLobby();
            Account account = Account.instance;
            string screen = touch("DialogMenuManager.openSummonShop Supporter", "ShopItemIcon.gevClicked", "gevPayment1");
            Assert.Contains("nameLabel: " + L10n.getDataCodeSubDesc(fenna) + " " + L10n.getDataCodeName(fenna), screen);
            Assert.Contains("supporterCardAmount: 0 / 10", screen);
            Assert.NotNull(account.getSupporter(fenna));
            Assert.Equal(80000u, account.gold);
            int cards = 0;
            var held = account.supporters;
            while (held.MoveNext()) cards -= held.Current.Value.cardCount;

            // The clip's two events (the effect, then the result), the result closed, a second summon in cash: every
            // supporter is held, so the one called gains a card.
            touch("GuiAnimationEventHandler.gavEvent#2", "GuiAnimationEventHandler.gavEvent#2", "DialogSummonSupporter.gevClose",
                "ShopItemIcon.gevClicked", "gevPayment2");
            held = account.supporters;
            while (held.MoveNext()) cards += held.Current.Value.cardCount;
            Assert.Equal(1, cards);
            Assert.Equal(900u, account.cash);
        }

        [Fact]
        public void a_pet_summon_paid_in_cash_brings_a_new_pet_and_reveals_it()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openSummonShop Pet", "ShopPetItem.gevClicked", "gevPayment1");
            Assert.Contains("petName: " + L10n.getDataCodeName((DataCode.Value)((4 << 24) | (1302 << 8) | 1)), screen);
            Assert.Equal(3, Account.instance.petInventory.petCount);
            Assert.Equal(700u, Account.instance.cash);
        }

        [Fact]
        public void a_pet_mixed_with_a_material_pet_of_its_grade_uses_it_up_for_gold()
        {
            enterLobby();
            touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed", "PetToolTip.gevGotoGrowth", "HelpPage.gevClose");
            string screen = touch("DialogPetGrowth.gevTabMixing", "HelpPage.gevClose");
            Assert.Contains("petAmount: 2", screen);

            // The list's pet as material (its tooltip's registration, then the material slot's select), mixed: the growth
            // clip runs its second, then the result.
            screen = touch("PetCardGridItem.gevCardPressed#6", "PetToolTip.gevRegistration", "PetCardGridItem.gevSelect#2");
            Assert.Contains("price: 1,000", screen);
            screen = touch("UIPetMixing.gevMix");
            Assert.Contains("petAmount: 1", screen);
            Assert.Equal(1, Account.instance.petInventory.petCount);
            Assert.Equal(99000u, Account.instance.gold);
        }

        [Fact]
        public void the_main_pet_is_not_used_up_as_material()
        {
            enterLobby();
            touch("DialogMenuManager.openPetManagement", "PetCardGridItem.gevCardPressed#2", "PetToolTip.gevGotoGrowth", "HelpPage.gevClose",
                "DialogPetGrowth.gevTabMixing", "HelpPage.gevClose");

            // The main pet, listed, put in the material slot with its select button hidden, pressed all the same.
            string screen = touch("PetCardGridItem.gevCardPressed#6", "PetToolTip.gevRegistration", "PetCardGridItem.gevSelect#2", "UIPetMixing.gevMix");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1350)), screen);
            Assert.Equal(2, Account.instance.petInventory.petCount);
            Assert.Equal(100000u, Account.instance.gold);
        }
    }
}
