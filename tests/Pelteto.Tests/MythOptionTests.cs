/*
 * Opens the myth option popup from a plate's tooltip and walks option slot 3 through amplification
 * and change. Amplifying once moves the slot from Guard1 to Guard2 for gold, and a second amplify
 * costs nothing because Guard2 is the top step. Changing the option spends cash and mana shards,
 * and leaves Vigor1 in the slot.
 */
using Xunit;

namespace Pelteto.Tests
{
    // The myth option popup of a mythic equipment (DialogMythOptionPopup from its tooltip), as the README runs it.
    public class MythOptionTests : HostRun
    {
        /// <summary>
        /// Each code has 28 in its top byte: 28 &lt;&lt; 24 is 469762048, so Guard1 is 469763248,
        /// Guard2 469763249 and Vigor1 469763250.
        /// </summary>
        const uint Guard1 = (28u << 24) | 1200, Guard2 = (28u << 24) | 1201, Vigor1 = (28u << 24) | 1202;

        /// <summary>
        /// The item is looked up by code on every call, so each assert reads the inventory's
        /// current entry rather than one captured earlier.
        /// </summary>
        static EquipmentItem plate() => (EquipmentItem)Account.instance.inventory.getItemByCode((DataCode.Value)33883313);

        [Fact]
        public void a_myth_option_is_amplified_to_its_top_step_then_changed_for_another()
        {
            enterLobby();
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "gevCategoryDefence", "GridItemClick.OnClick#1");
            string screen = touch("ItemTooltip.gevMythOption");
            Assert.Equal((DataCode.Value)Guard1, plate().options[3]);
            Assert.Contains("nextOptionInfo: ", screen);

            screen = touch("DialogMythOptionPopup.gevAmplification", "DialogMythOptionPopup.gevOptioninfoTab", "DialogMythOptionPopup.gevAdditionTab");
            Assert.Equal((DataCode.Value)Guard2, plate().options[3]);
            Assert.Equal(99000u, Account.instance.gold);
            Assert.Contains("cost: " + L10n.getText("txt_ui_max"), screen);

            // At the top step the cost label reads the max text, and this second amplify leaves
            // gold at 99000.
            screen = touch("DialogMythOptionPopup.gevAmplification");
            Assert.Equal(99000u, Account.instance.gold);

            touch("DialogMythOptionPopup.gevOptionChangeTab", "DialogMythOptionPopup.gevOptionChange", "gevYes");
            Assert.Equal((DataCode.Value)Vigor1, plate().options[3]);
            Assert.Equal(900u, Account.instance.cash);
            Assert.Equal(3, Account.instance.getManaShard(ConsumableItemType.ManaShardType.ArmorManaShard));
        }
    }
}
