/*
 * Covers exp potions from the character info tab, costume upgrades, supporter equipment, the
 * supporter catalog and the stamina recharge, all driven through touches. Several tests create the
 * character without entering the lobby, adjust the account on the game server, and only then
 * start, so the lobby loads the changed state. Each refusal is checked twice: by the message on
 * screen and by the state left unchanged. Where a test says the server kept a change, it re-enters
 * the lobby from character select so the account is read again.
 */
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // Exp potions from the character screen's info tab (CharacterStatusView, DialogExpPotion with a row a potion), as the README runs it.
    public class PotionsAndGearTests : HostRun
    {
        /// <summary>
        /// Opens the inventory on the info tab; the same command with 67441665 opens the guard's
        /// info instead, as the supporter test does.
        /// </summary>
        const string OpenInfo = "DialogMenuManager.openInventory 16842752 NormalParty1 InfoTab";
        const DataCode.Value SmallPotion = (DataCode.Value)151257089, LargePotion = (DataCode.Value)151257090;

        [Fact]
        public void potions_chosen_over_the_rows_are_used_on_the_avatar_which_levels_up()
        {
            enterLobby();
            string screen = touch(OpenInfo, "CharacterStatusView.gevOpenExpPotionDialog");
            Assert.Contains("name: " + L10n.getDataCodeName(SmallPotion), screen);
            Assert.Contains("name: " + L10n.getDataCodeName(LargePotion), screen);

            // Maximum on the first row takes every small potion held, and plus on the second adds
            // one large potion: six in all. The next test shows a large potion gives 500 exp, so
            // the five small potions give the other 500, 100 each.
            screen = touch("ExpPotionItem.gevMaximumButton", "ExpPotionItem.gevPlusButton#2");
            Assert.Contains("countLabel: 6 / 999", screen);
            Assert.Contains("expLabel: " + L10n.getText("txt_ui_exp_gain") + " + 1,000", screen);

            // The result message is formatted with 1000 and 5. The bag ends with no small potions
            // and one large potion fewer, down to 2.
            screen = touch("DialogExpPotion.gevUse");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_exppotion_result"), 1000, 5), screen);
            Assert.Equal(1000ul, Account.instance.activeAvatar.currentExperience);
            Assert.Equal(0, Account.instance.inventory.getItemAmount(SmallPotion));
            Assert.Equal(2, Account.instance.inventory.getItemAmount(LargePotion));
            Assert.Contains("expLabel: 1,000", screen);

            // The server kept it: back in the lobby the avatar is level 5.
            touch("gevOk", "gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Equal(5, Account.instance.activeAvatar.currentLevel);
        }

        [Fact]
        public void potions_used_on_a_supporter_raise_the_supporters_exp()
        {
            enterLobby();
            DataCode.Value guard = (DataCode.Value)67441665;
            // One plus on the second row uses a single large potion on the guard: 500 exp for the
            // guard and none for the avatar.
            touch("DialogMenuManager.openInventory 67441665 NormalParty1 InfoTab", "CharacterStatusView.gevOpenExpPotionDialog", "ExpPotionItem.gevPlusButton#2", "DialogExpPotion.gevUse");
            Assert.Equal(500ul, Account.instance.getSupporter(guard).currentExperience);
            Assert.Equal(0ul, Account.instance.activeAvatar.currentExperience);
            Assert.Equal(2, Account.instance.inventory.getItemAmount(LargePotion));
        }

        // The rows share one cap (count.max.exp.potion): once the first takes it all, the second adds none.
        [Fact]
        public void the_count_over_all_rows_is_capped()
        {
            // Starts without the language steps, and gives 1000 small potions on the server before
            // the lobby loads the bag.
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            GameServerStandIn.GiveItemForTest("Hero", 151257089, 0, 1000);
            touch("UICharacterSelect.gevStart");
            // The first row's maximum stops at the 999 cap even with 1000 held. The second row's
            // plus is then refused with the max message, and the count stays at 999.
            string screen = touch(OpenInfo, "CharacterStatusView.gevOpenExpPotionDialog", "ExpPotionItem.gevMaximumButton", "ExpPotionItem.gevPlusButton#2");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_exppotion_max"), screen);
            Assert.Contains("countLabel: 999 / 999", screen);
        }

        // The server takes only exp potions, and no more than the bag holds.
        [Theory]
        [InlineData(151257089u, 6)]
        [InlineData(151453697u, 1)]
        public void the_server_refuses_more_potions_than_held_or_another_item(uint code, int count)
        {
            enterLobby();
            int error = 0;
            InventoryItem item = Account.instance.inventory.getItem((DataCode.Value)code);
            // Calls the server directly, bypassing the dialog's own limits: six small potions when
            // fewer are held, or one item that isn't an exp potion. The callback only records the
            // error code.
            MonoSingleton<SessionManager>.instance.useExpPotion(Account.instance.id, Account.instance.activeAvatar.id, 0, item.itemId, count, (r, value, retry) => error = r.errorCode);
            // Running a touch lets frames pass so the request's answer arrives and the callback
            // runs.
            touch("screen");
            // Both cases fail with (20 << 24) + 1203, which is 335545523.
            Assert.Equal((20 << 24) + 1203, error);
            // Re-entering the lobby reads the avatar from the server again, and its exp is still
            // 0, so neither request changed it.
            touch("gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Equal(0ul, Account.instance.activeAvatar.currentExperience);
        }

        // The costume upgrade (Dialog_Costume_New, the costume's tooltip, CostumeEnhance) from the costume screen.
        const string OpenUpgrade = "DialogMenuManager.openCostumeMenu", Garb = "InventoryItemIcon.OnClick#1";

        [Fact]
        public void a_worn_costume_upgraded_for_gold_becomes_the_next_grade_which_is_the_top()
        {
            enterLobby();
            // The costume is worn before it is upgraded; the final asserts check it stays worn
            // after the grade changes.
            touch(OpenUpgrade, Garb, "ItemTooltip.gevEquip");
            string screen = touch(Garb, "ItemTooltip.gevEnhance");
            Assert.Contains("costumeName: " + L10n.getDataCodeName((DataCode.Value)419750401), screen);
            Assert.Contains("costLabels1: 5,000", screen);

            // The upgrade costs 5,000 gold, taking it from 100000 to 95000, and the worn costume
            // becomes code 419750402 marked as upgraded.
            screen = touch("CostumeEnhance.gevEnhance");
            Assert.Contains("costumeName: " + L10n.getDataCodeName((DataCode.Value)419750402), screen);
            Assert.Equal(95000u, Account.instance.gold);
            Assert.Equal((DataCode.Value)419750402, Account.instance.activeAvatar.currentCostumeItem.itemCode);
            Assert.True(Account.instance.activeAvatar.currentCostumeItem.isUpgraded);

            // Code 419750402 is the top grade, so a second upgrade is refused with error (20 <<
            // 24) + 1272.
            screen = touch("CostumeEnhance.gevEnhance");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1272)), screen);

            // The server kept it: the costume list asked again holds the upgraded garb, still worn.
            touch("gevOk", "gevChangePlayAvatar", "UICharacterSelect.gevStart", OpenUpgrade);
            // The list is re-read after logging back in; entry 1250 holds the upgraded code.
            Assert.Equal((DataCode.Value)419750402, Account.instance.costumeInventory.getCostumeFromInventory(1250).itemCode);
            Assert.Equal((DataCode.Value)419750402, Account.instance.activeAvatar.currentCostumeItem.itemCode);
        }

        [Fact]
        public void the_upgrade_is_refused_without_the_gold_it_costs()
        {
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            // 4999 is one gold short of the 5,000 cost, so the upgrade is refused with error (20
            // << 24) + 1005 and the costume keeps code 419750401.
            GameServerStandIn.SetGoldForTest("Hero", 4999);
            touch("UICharacterSelect.gevStart");
            string screen = touch(OpenUpgrade, Garb, "ItemTooltip.gevEnhance", "CostumeEnhance.gevEnhance");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1005)), screen);
            Assert.Equal((DataCode.Value)419750401, Account.instance.costumeInventory.getCostumeFromInventory(1250).itemCode);
        }

        // Equipment on a supporter (the guard) from its bag tab: gear fits every supporter, a weapon only its npc's use types.
        [Fact]
        public void a_supporter_wears_and_takes_off_gear_and_is_refused_a_weapon_it_does_not_use()
        {
            enterLobby();
            // A local function, so each assert re-reads the guard from the account rather than
            // keeping an old object.
            Supporter guard() => Account.instance.getSupporter((DataCode.Value)67441665);
            string screen = touch("DialogMenuManager.openInventory 67441665 NormalParty1 BagTab", "gevCategoryDefence", "GridItemClick.OnClick#1", "ItemTooltip.gevEquip");
            Assert.NotNull(guard().getEquippedItem(EquipSlot.Value.Armor));
            // Wearing the armor takes it out of the bag, which shows 3 of 100 items; taking it off
            // puts it back at 4.
            Assert.Contains("itemsCount: 3/100", screen);

            // gevArmor opens the worn armor's tooltip, where the same equip button now takes it
            // off.
            screen = touch("gevArmor", "ItemTooltip.gevEquip");
            Assert.Null(guard().getEquippedItem(EquipSlot.Value.Armor));
            Assert.Contains("itemsCount: 4/100", screen);

            // The second weapon in the list isn't one of the guard's use types, so it is refused
            // with error (20 << 24) + 1201 and the main weapon slot stays empty.
            screen = touch("gevCategoryWeapon", "GridItemClick.OnClick#2", "ItemTooltip.gevEquip");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1201)), screen);
            Assert.Null(guard().getEquippedItem(EquipSlot.Value.MainWeapon));
        }

        // The supporter catalog (DialogCatalogMenu, DialogSupporterCatalog, DialogSupporterDetail): a card a supporter group of
        // npc_table, the groups held in the account's catalog; the scout, not held, touched shows its detail.
        [Fact]
        public void the_supporter_catalog_shows_each_group_and_a_touched_one_in_detail()
        {
            enterLobby();
            DataCode.Value scout = (DataCode.Value)67454465;
            string screen = touch("DialogMenuManager.openCatalogMenu", "DialogCatalogMenu.gevSupporterCatalog");
            Assert.Contains("titleText: " + L10n.getText("txt_ui_supporter_catalog"), screen);
            Assert.Contains("nameLabel: " + L10n.getDataCodeName(scout), screen);
            // The catalog holds group 1300 but not 1350, yet the card list still shows the scout's
            // name.
            Assert.NotNull(Account.instance.getSupporterCatalogData(1300));
            Assert.Null(Account.instance.getSupporterCatalogData(1350));

            // The third card is the scout's; its detail shows the name and description even though
            // the account doesn't hold it.
            screen = touch("SupporterCardItem.OnClick#3");
            Assert.Contains("supporterName: " + L10n.getDataCodeName(scout), screen);
            Assert.Contains("desc: " + L10n.getDataCodeDesc(scout), screen);
        }

        // Stamina spent, the lobby's recharge (DialogGameInfoLobby.gevBuyFatigue) opens the shop's items, the candy among them.
        [Fact]
        public void the_recharge_opens_the_item_shop_once_stamina_is_spent()
        {
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            // Stamina is set on the server before the lobby loads, so the lobby's recharge button
            // opens the item shop.
            GameServerStandIn.SetFatigueForTest("Hero", 10);
            touch("UICharacterSelect.gevStart");
            string screen = touch("DialogGameInfoLobby.gevBuyFatigue");
            Assert.Contains("typeLabel: " + L10n.getText("txt_ui_shop_item"), screen);
            // The shop list shows item 1174406521 among its rows.
            Assert.Contains("itemName: " + L10n.getDataCodeName((DataCode.Value)1174406521), screen);
        }
    }
}
