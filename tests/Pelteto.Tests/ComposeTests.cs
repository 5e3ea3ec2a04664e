using System.Linq;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // Equipment compose from the compose screen (DialogCompose, UIComposeEquipmentPopup) and equipment selection boxes, as the README runs them.
    public class ComposeTests : HostRun
    {
        /// <summary>
        /// The steps to reach the masterpiece compose grid, kept as one newline-separated string
        /// and split into touch steps where used.
        /// </summary>
        const string OpenMasterpiece = "DialogMenuManager.openCompose\nDialogCompose.gevEquipmentTab\nUIComposeEquipment.gevComposeMasterpiece";

        /// <summary>
        /// Each tuple is an item code and its enchant level, and each one is given to the account
        /// named "Hero" that the steps before it create.
        /// </summary>
        static string lobbyWith(params (uint code, int enchant)[] items)
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            foreach (var (code, enchant) in items)
                GameServerStandIn.GiveItemForTest("Hero", code, enchant);
            return touch("UICharacterSelect.gevStart");
        }

        // Supporter compose (ComposePopup with ComposeCardItem): Garrick's three spare cards (given beside a new account's ten)
        // picked by the auto select up to the normal grade's stack of ten, and put into it for gold and neutral essences.
        [Fact]
        public void spare_supporter_cards_fill_the_grades_compose_stack()
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            // Three cards are added on top of the new account's ten, which makes the x13 checked
            // below.
            GameServerStandIn.GiveSupporterCardsForTest("Hero", 1300, 3);
            touch("UICharacterSelect.gevStart");
            string screen = touch("DialogMenuManager.openCompose", "DialogCompose.gevNormalCompose");
            Assert.Contains("amountLabel: x13", screen);
            screen = touch("ComposePopup.gevAutoSelect");
            // The auto select picks ten of the thirteen cards, enough to fill the normal grade's
            // stack, and the popup shows the payment for them.
            Assert.Contains("paymentAmount: 10,000", screen);
            screen = touch("ComposePopup.gevCompose");
            // After the compose the stack is full at 10/10, and 13 − 10 = 3 cards are left, as the
            // x3 label shows.
            Assert.Contains("stackLabel: 10/10", screen);
            Assert.Equal(10, Account.instance.getComposeStack(ItemGrade.Value.Normal));
            Assert.Equal(90000u, Account.instance.gold);
            Assert.Equal(0, Account.instance.inventory.getConsumeItemAmount((DataCode.Value)151322624));
            Assert.Contains("amountLabel: x3", screen);
        }

        [Fact]
        public void a_piece_below_the_top_enchant_is_refused_as_material()
        {
            // No extra items are given, so the first grid item is the account's own bow, which is
            // below the top enchant.
            lobbyWith();
            string screen = touch((OpenMasterpiece + "\nGridItemClick.OnClick#1").Split('\n'));
            Assert.Contains("name: Hunting Bow", screen);
            screen = touch("ItemTooltip.gevCompose");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_cannot_compose_equipment_by_enchant"), screen);
            // The refused piece adds nothing to the compose cost, so the button still shows 0.
            Assert.Contains("costInComposeBtn: 0", screen);
        }

        [Fact]
        public void two_bows_at_the_top_enchant_become_a_masterpiece_weapon()
        {
            // Two copies of the same code at enchant 3 are given, which are the two pieces the
            // masterpiece compose needs.
            lobbyWith((33621169, 3), (33621169, 3));
            string screen = touch(OpenMasterpiece.Split('\n'));
            Assert.Contains("title: [1D88DB]Masterpiece[-] Equipment Compose", screen);
            // Each slot is filled by the same three steps: pick the first grid item, choose
            // compose in its tooltip, then press the slot. The first pick leaves the grid, so the
            // second #1 is the other bow.
            touch("GridItemClick.OnClick#1", "ItemTooltip.gevCompose", "UIComposeEquipmentPopup.gevPressedFirstItemSlot",
                "GridItemClick.OnClick#1", "ItemTooltip.gevCompose", "UIComposeEquipmentPopup.gevPressedSecondItemSlot");
            screen = touch("UIComposeEquipmentPopup.gevComposeEquipment");
            Assert.Contains("name: Steel Sword", screen);
            Assert.Equal(95000u, Account.instance.gold);
            Assert.Equal(0, Account.instance.inventory.getItemAmount(PropertyTable.weaponShardCode));
            // One of the two given bows is left, and the result adds a second piece of the new
            // code.
            Assert.Equal(1, Account.instance.inventory.getItems().Count(i => i.itemCode == (DataCode.Value)33621169));
            Assert.Equal(2, Account.instance.inventory.getItems().Count(i => i.itemCode == (DataCode.Value)33686704));
        }

        // The fish shop's equipment selection box (EquipSelectionPopup): the armor tab, a level step up, the plain armor picked.
        [Fact]
        public void a_selection_box_gives_the_piece_and_level_picked()
        {
            lobbyWith();
            string screen = touch("DialogMenuManager.openFishShop", "FishShopItem.gevClicked#3");
            Assert.Contains("title: Lv.1 Training Sword", screen);
            // The gear type switches to the armor tab, and the plus and slider raise the level to
            // 5 before the plain armor is clicked.
            screen = touch("EquipSelectionPopup.gevGearType", "EquipSelectionPopup.gevPlus", "EquipSelectionPopup.eventSlider", "EquipSelectionItem.gevClicked");
            Assert.Contains("title: Lv.5 Plain Armor", screen);
            screen = touch("EquipSelectionPopup.gevSummonButton");
            Assert.Contains("itemDesc: Plain Armor", screen);
            Assert.Equal(5, ((EquipmentItem)Account.instance.inventory.getItemByCode((DataCode.Value)33882113)).level);
            // Opening the box used up fish of this payment method: two are still there but not
            // three.
            Assert.True(Account.instance.hasEnougFish((PaymentMethod)145, 2));
            Assert.False(Account.instance.hasEnougFish((PaymentMethod)145, 3));
        }

        [Fact]
        public void a_selection_box_waits_for_room_in_the_bag()
        {
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            GameServerStandIn.FillBagForTest("Hero", 33883312);
            string screen = touch("UICharacterSelect.gevStart", "DialogMenuManager.openFishShop", "FishShopItem.gevClicked#3");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_not_enough_inventory"), screen);
            Assert.DoesNotContain("Training Sword", screen);
        }
    }
}
