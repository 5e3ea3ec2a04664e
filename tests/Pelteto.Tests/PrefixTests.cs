using System.Linq;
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

        // Attach: a scroll picked on the prefix tab, the worn sword touched, the scroll attached to its first slot.
        [Fact]
        public void a_scroll_attaches_to_the_worn_swords_empty_slot()
        {
            enterLobby();
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "GridItemClick.OnClick#1", "ItemTooltip.gevEquip", "DialogEquipment.gevPrefixTab");
            string screen = touch("PrefixItemSlot.gevAttachPrefix", "gevRightHand");
            Assert.Contains("itemName: " + L10n.getDataCodeName((DataCode.Value)33686704), screen);
            Assert.Contains("prefixName: " + L10n.getDataCodeName((DataCode.Value)167773362) + "\n", screen + "\n");

            screen = touch("PrefixController.gevAttach");
            Assert.Contains("itemCount: 2/100", screen);
            var sword = (EquipmentItem)Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon);
            Assert.Equal(167773362u, sword.prefixSlot.prefix[0].prefixCode);
            Assert.False(sword.prefixSlot.isPrefixSlotIsFilled(1));
        }

        // Rank up: the two grade 1 scrolls in the rank-up field become one of grade 2 (the clip's event), rerolled into the other
        // grade 2 prefix for cash, then kept.
        [Fact]
        public void two_scrolls_rank_up_into_one_rerolled_and_kept()
        {
            enterLobby();
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 PrefixTab", "PrefixRankUp.gevOpenRankUp", "GridItemClick.OnClick#2", "GridItemClick.OnClick#3");
            string screen = touch("PrefixRankUpField.gevRankUpPrefix", "GuiAnimationEventHandler.gavEvent");
            Assert.Contains("rankUpCostLabel: " + L10n.toIntString(12500), screen);
            Assert.Equal(1, Account.instance.prefixInventory.getScrollCount());

            screen = touch("PrefixResult.gevReroll", "gevPayment1", "PrefixResult.gevConfirm", "gevYes");
            Assert.Contains("itemCount: 2/100", screen);
            var codes = Account.instance.prefixInventory.getScrollsData().Select(p => (uint)p.prefixCode).OrderBy(c => c).ToArray();
            Assert.Equal(2, codes.Length);
            Assert.All(codes, c => Assert.Equal(2, PrefixCode.getIndex((DataCode.Value)c)));
        }
    }
}
