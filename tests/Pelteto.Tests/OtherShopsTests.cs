/*
 * Runs the event, raid and fish shops and the other player's info popup through the lobby's touch
 * script, then checks the screen text and the account's state after each step. Event shop goods
 * are paid in the event's coin and arrive as a post rather than in the bag. The raid shop's prices
 * follow the chosen level. The fish shop pays from the fish bowl, and the server refuses a row the
 * fish can't cover without touching gold.
 */
using Xunit;

namespace Pelteto.Tests
{
    // The other shops and the lobby's other menus, as the README runs them.
    public class OtherShopsTests : HostRun
    {
        /// <summary>
        /// The event's coin. Its count in the bag shows what each purchase took, and it stays at 10
        /// when the second purchase is refused.
        /// </summary>
        const DataCode.Value FestivalCoin = (DataCode.Value)151324074;

        [Fact]
        public void the_event_shop_sells_for_the_events_coins_into_the_post_box()
        {
            lobby();
            string screen = touch("DialogMenuManager.openEventShop", "EventShopListItem.gevClicked");
            Assert.Contains("shopName: Harvest Festival", screen);
            Assert.Contains("itemName: HP Potion", screen);
            Assert.Contains("amountLabel: 20", screen);

            screen = touch("EventShopItem.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: Bought. The goods are in your post box.", screen);
            Assert.Equal(10, Account.instance.inventory.getItemAmount(FestivalCoin));
            // The bought goods are found only among the posts, as five of item 151126017.
            Assert.Contains(Account.instance.posts, p => p.itemCode == (DataCode.Value)151126017 && p.itemCount == 5);

            // The second row costs more coins than the 10 left, so it is refused and the count is
            // unchanged.
            screen = touch("gevOk", "EventShopItem.gevClicked#2");
            Assert.Contains("messageLabel: Not enough Festival Coin.", screen);
            Assert.Equal(10, Account.instance.inventory.getItemAmount(FestivalCoin));
        }

        [Fact]
        public void the_raid_shop_prices_its_equipment_by_level_and_refuses_without_raid_coins()
        {
            lobby();
            string screen = touch("DialogMenuManager.openRaidEquipmentShop");
            Assert.Contains("typeLabel: Weapons", screen);
            Assert.Contains("itemName: Raid Sword Lv1", screen);
            Assert.Contains("itemCost: 100", screen);

            // Raising the level moves the shown price from 100 to 150. Buying then fails because
            // the account holds no raid coins.
            screen = touch("DialogRaidShop.gevLevelUp", "EquipShopItemIcon.gevClicked", "gevPayment1");
            Assert.Contains("itemCost: 150", screen);
            Assert.Contains("messageLabel: You do not have enough raid coins.", screen);

            // The third menu icon switches the list to another equipment type, whose rows show the
            // level 5 set by the level up above.
            screen = touch("gevOk", "EquipShopMenuIcon.OnClick#3");
            Assert.Contains("itemName: Raid Armor Lv5", screen);
        }

        [Fact]
        public void the_fish_shop_sells_for_fish_from_the_bowl_and_the_server_refuses_too_few()
        {
            lobby();
            string screen = touch("DialogMenuManager.openFishShop");
            Assert.Contains("itemNameAndAmount: HP Potion x3", screen);
            Assert.Contains("Silver Carp x 5", screen);

            // The first row costs one fish, which leaves one fish in the bowl: enough for 1 but
            // not for 2.
            screen = touch("FishShopItem.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: Purchase complete.", screen);
            touch("gevOk");
            Assert.Equal(3, Account.instance.inventory.getConsumeItemAmount((DataCode.Value)151126017));
            Assert.True(Account.instance.hasEnougFish((PaymentMethod)145, 1));
            Assert.False(Account.instance.hasEnougFish((PaymentMethod)145, 2));

            // The second row asks for more fish than remain, and the refusal leaves gold at its
            // starting 100000.
            screen = touch("FishShopItem.gevClicked#2", "gevPayment1");
            Assert.Contains("messageLabel: You do not have enough fish.", screen);
            Assert.Equal(100000u, Account.instance.gold);
        }

        [Fact]
        public void another_players_avatar_shows_in_a_popup_and_its_details_in_the_user_info_menu()
        {
            lobby();
            // Robin stands for another device's player in the square; a touch on it asks its info as the input manager does.
            ulong robin = StandIns.GameServerStandIn.NewPlayerForTest("Robin", 17104896);
            // The popup is opened straight from the manager, and the following touch lets frames
            // run until the server's answer fills it.
            MonoSingleton<CommonOtherUserInfo>.instance.openUserInfoPopup((AvatarId)robin, "Robin");
            string screen = touch("screen");
            Assert.Contains("avatarName: Robin", screen);
            Assert.Contains("levelAndJob: Lv1 Archer", screen);

            // Showing the detail closes the small popup and opens the user info menu with the same
            // player's name and job.
            screen = touch("CommonOtherUserInfo.gevShowDetail");
            Assert.False(MonoSingleton<CommonOtherUserInfo>.instance.isOpen);
            Assert.Contains("titleText: Robin", screen);
            Assert.Contains("playerJobNameLabel: Archer", screen);
        }
    }
}
