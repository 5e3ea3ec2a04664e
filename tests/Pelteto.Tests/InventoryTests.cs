/*
 * Drives the bag and equipment screens from the lobby with HostRun's touch, checking both the
 * screen text and the Account state behind it. The first test logs in and creates its hero step by
 * step so the server's fatigue can be set before the character starts; the others begin at
 * enterLobby. Battle power is recomputed through GameManager each time it is read, so before and
 * after comparisons follow equipment changes.
 */
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // The bag and the avatar's equipment from the lobby (DialogInventory with DialogEquipment), as the README runs it.
    public class InventoryTests : HostRun
    {
        /// <summary>
        /// Shared gesture every test uses to open the bag on its first tab.
        /// </summary>
        const string OpenBag = "DialogMenuManager.openInventory 16842752 NormalParty1 BagTab";

        static int battlePower() => MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(Account.instance.activeAvatar);

        [Fact]
        public void the_bag_equips_unequips_locks_sells_expands_and_candy_refills_fatigue()
        {
            // Login and hero creation are done by hand instead of enterLobby so fatigue can be set
            // to 10 before the start gesture enters the lobby.
            touch("input langPopupList en", "gevLanguageChanged", "gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            GameServerStandIn.SetFatigueForTest("Hero", 10);
            touch("UICharacterSelect.gevStart");

            string screen = touch(OpenBag);
            Assert.Contains("itemsCount: 4/100", screen);
            int before = battlePower();
            screen = touch("GridItemClick.OnClick#1");
            Assert.Contains("name: Steel Sword", screen);
            screen = touch("ItemTooltip.gevEquip");
            // The sword is in the main weapon slot, power rose, and the screen shows the same
            // recomputed value.
            Assert.Equal((DataCode.Value)33686704, Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon).itemCode);
            Assert.True(battlePower() > before);
            Assert.Contains("battlePowerLabel: " + battlePower(), screen);

            // Equipped items leave the bag count: 4, sword on 3, armor on 2, sword off back to 3.
            touch("gevCategoryDefence", "GridItemClick.OnClick#1", "ItemTooltip.gevEquip");
            Assert.NotNull(Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.Armor));
            screen = touch("gevRightHand", "ItemTooltip.gevEquip");
            Assert.Null(Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon));
            Assert.Contains("itemsCount: 3/100", screen);

            // A locked item is not sold; unlocked it is, for its gold.
            screen = touch("gevCategoryWeapon", "GridItemClick.OnClick#1", "ItemTooltip.gevLock", "ItemTooltip.gevSell", "gevYes");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1206)), screen);
            // Unlocked, the sword sells: gold becomes 100012 and the bag holds 2.
            screen = touch("gevOk", "ItemTooltip.gevLock", "ItemTooltip.gevSell", "gevYes");
            Assert.Equal(100012u, Account.instance.gold);
            Assert.Contains("itemsCount: 2/100", screen);

            // Expanding adds 10 slots, 100 to 110, and cash ends at 990.
            screen = touch("gevBuyInvenSlot", "gevPayment1");
            Assert.Contains("itemsCount: 2/110", screen);
            Assert.Equal(990u, Account.instance.cash);

            // A candy raises fatigue from 10 to 60 and leaves two candies.
            screen = touch("DialogGameInfoLobby.gevUseCandy", "gevYes");
            Assert.Equal(60, (int)Account.instance.activeAvatar.fatigue);
            Assert.Contains("candyAmount: x2", screen);
        }

        [Fact]
        public void auto_equip_puts_on_the_best_the_job_wears_and_leaves_the_bow()
        {
            // Auto-equip puts on the sword and the armor, leaving two items, the bow among them,
            // in the bag.
            enterLobby();
            int before = battlePower();
            string screen = touch(OpenBag, "InventoryController.gevAutoEquip");
            Assert.Equal((DataCode.Value)33686704, Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon).itemCode);
            Assert.Equal((DataCode.Value)33883313, Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.Armor).itemCode);
            Assert.True(battlePower() > before);
            Assert.Contains("itemsCount: 2/100", screen);
        }

        [Fact]
        public void a_weapon_of_another_job_is_refused_and_stays_in_the_bag()
        {
            enterLobby();
            touch(OpenBag);
            // The second item is another job's weapon; equipping is refused with message 1201,
            // nothing is worn and the bag still counts 4.
            string screen = touch("GridItemClick.OnClick#2");
            Assert.Contains("name: " + L10n.getDataCodeName((DataCode.Value)33621169), screen);
            screen = touch("ItemTooltip.gevEquip");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1201)), screen);
            Assert.Null(Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon));
            Assert.Contains("itemsCount: 4/100", screen);
        }

        [Fact]
        public void nothing_is_taken_off_into_a_full_bag_and_candy_waits_for_spent_fatigue()
        {
            enterLobby();
            touch(OpenBag, "GridItemClick.OnClick#1", "ItemTooltip.gevEquip");
            // With the bag filled, taking off the weapon is refused with message 1202 and it stays
            // worn.
            GameServerStandIn.FillBagForTest("Hero", 33883312);
            string screen = touch("gevRightHand", "ItemTooltip.gevEquip");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1202)), screen);
            Assert.NotNull(Account.instance.activeAvatar.getEquippedItem(EquipSlot.Value.MainWeapon));

            // The expected text is the full-fatigue message formatted with the fatigue label; a
            // new avatar's fatigue is full, so candy and buying give the same refusal.
            string full = string.Format(L10n.getText("txt_msg_cant_charge_fatigue_full"), L10n.getText("txt_ui_fatigue"));
            screen = touch("gevOk", "DialogGameInfoLobby.gevUseCandy");
            Assert.Contains("messageLabel: " + full, screen);
            screen = touch("gevOk", "DialogGameInfoLobby.gevBuyFatigue");
            Assert.Contains("messageLabel: " + full, screen);
        }

        [Fact]
        public void an_enchant_takes_gold_and_shards_and_the_next_is_refused_without_enough_gold()
        {
            enterLobby();
            touch(OpenBag, "GridItemClick.OnClick#1", "ItemTooltip.gevEnhance");
            // One enchant raises the item to +1, leaves gold at 98000 and weapon shards at 9.
            string screen = touch("ItemEnhance.gevEnhance");
            Assert.Contains("enchantBefore: +1", screen);
            Assert.Equal(98000u, Account.instance.gold);
            Assert.Equal(9, Account.instance.inventory.getItemAmount(PropertyTable.weaponShardCode));

            // The second enchant is refused for gold; gold and the enchant level stay as they
            // were.
            screen = touch("ItemEnhance.gevEnhance");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_not_enough_gold"), screen);
            Assert.Equal(98000u, Account.instance.gold);
            Assert.Equal(1, ((EquipmentItem)Account.instance.inventory.getItemByCode((DataCode.Value)33686704)).enchant);
        }
    }
}
