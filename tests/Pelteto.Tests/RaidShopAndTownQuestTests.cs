using System.Linq;
using Xunit;

namespace Pelteto.Tests
{
    // The raid shop's equipment bought with raid coins, and the town quests begun again once the day's have ended.
    public class RaidShopAndTownQuestTests : HostRun
    {
        static string raidShop(uint serverCoins)
        {
            lobby();
            // Raid coins won in raids: the server's, and the account's as GameMode takes a raid's reward.
            StandIns.GameServerStandIn.GiveRaidCoinsForTest(serverCoins);
            Account.instance.increaseRaidCoin(200);
            return touch("DialogMenuManager.openRaidEquipmentShop", "DialogRaidShop.gevLevelUp");
        }

        [Fact]
        public void the_raid_shop_sells_its_equipment_at_the_levels_price_in_raid_coins_into_the_bag()
        {
            string screen = raidShop(200);
            Assert.Contains("raidCoinLabel: 200", screen);

            screen = touch("EquipShopItemIcon.gevClicked", "gevPayment1");
            Assert.Contains("raidCoinLabel: 50", screen);
            // The item box opens on the piece: the weapon of the raid shop's first row, at level 5.
            Assert.Contains("name: Steel Sword", screen);
            Assert.Contains("equipType: One-handed Sword", screen);
            Assert.Single(Account.instance.inventory.getItems(), i => i.itemCode == (DataCode.Value)33686704 && ((EquipmentItem)i).level == 5);
        }

        [Fact]
        public void the_server_refuses_a_raid_shop_buy_for_want_of_its_own_raid_coins()
        {
            raidShop(0);
            string screen = touch("EquipShopItemIcon.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: You do not have enough raid coins.", screen);
            Assert.Equal(200u, Account.instance._raidCoin);
        }

        [Fact]
        public void the_quest_popup_begins_the_town_quests_again_once_the_days_have_ended()
        {
            lobby();
            StandIns.GameServerStandIn.EndTownQuestsForTest();
            string screen = touch("DialogMenuManager.openQuestPopup 0");
            Assert.Contains("countLabel: 1/1", screen);

            screen = touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openQuestPopup 0");
            Assert.Contains("nameLabel: Morning Roll Call", screen);
            Assert.Contains("countLabel: 0/1", screen);
            Assert.DoesNotContain("countLabel: 1/1", screen);
        }
    }
}
