/*
 * Drives the host through language choice, guest login, character creation and the lobby with the
 * Start script, then buys the fish shop's fourth row. The first test reads the bag's count of item
 * 33685505 before buying and expects exactly one more afterwards, with the fish spent. The second
 * fills the bag on the game server before entering the lobby, so the purchase is refused and the
 * fish stay.
 */
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // The item box (DialogItemboxGotcha) opened by a fish shop row whose goods are an equipment, as the README runs it.
    public class ItemBoxTests : HostRun
    {
        const string Start = "input langPopupList en\ngevLanguageChanged\ngevGuestLogin\ngevNextScene\ngevNext\ninput inputName Hero\ngevCreate\nUICharacterSelect.gevStart";

        [Fact]
        public void the_fish_shops_sword_box_opens_on_its_sword_and_puts_it_in_the_bag()
        {
            touch(Start.Split('\n'));
            int swords = Account.instance.inventory.getItemAmount((DataCode.Value)33685505);
            string screen = touch("DialogMenuManager.openFishShop", "FishShopItem.gevClicked#4", "gevPayment1");
            Assert.Contains("itemDesc: Training Sword", screen);
            Assert.Equal(swords + 1, Account.instance.inventory.getItemAmount((DataCode.Value)33685505));
            Assert.False(Account.instance.hasEnougFish((PaymentMethod)145, 3));

            // Skipping the box's reveal brings up the gained item's panel, whose name label the
            // next assert reads.
            screen = touch("DialogItemboxGotcha.gevSkip");
            Assert.Contains("name: Training Sword", screen);
        }

        [Fact]
        public void a_full_bag_is_refused_the_box_and_keeps_its_fish()
        {
            // These touches stop before UICharacterSelect.gevStart so the bag can be filled on the
            // server between character creation and entering the lobby.
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            GameServerStandIn.FillBagForTest("Hero", 33883312);
            string screen = touch("UICharacterSelect.gevStart", "DialogMenuManager.openFishShop", "FishShopItem.gevClicked#4", "gevPayment1");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1202)), screen);
            Assert.DoesNotContain("itemDesc: Training Sword", screen);
            Assert.True(Account.instance.hasEnougFish((PaymentMethod)145, 3));
        }
    }
}
