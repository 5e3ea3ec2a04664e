using Xunit;

namespace Pelteto.Tests
{
    // The prefix tab of the inventory (PrefixRankUp with its scrolls), as the README runs it.
    public class PrefixTests : HostRun
    {
        [Fact]
        public void the_prefix_bag_lists_the_scrolls_sells_one_and_expands()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 PrefixTab");
            Assert.Contains("itemCount: 3/100", screen);
            Assert.Contains("prefixName: " + L10n.getDataCodeName((DataCode.Value)167773362) + " Lv2", screen);

            screen = touch("PrefixItemSlot.gevSellPrefix", "gevYes");
            Assert.Contains("itemCount: 2/100", screen);
            Assert.DoesNotContain(L10n.getDataCodeName((DataCode.Value)167773362), screen);
            Assert.Equal(100300u, Account.instance.gold);

            screen = touch("PrefixRankUp.gevBuyInvenSlot", "gevPayment1");
            Assert.Contains("itemCount: 2/110", screen);
            Assert.Equal(990u, Account.instance.cash);
        }
    }
}
