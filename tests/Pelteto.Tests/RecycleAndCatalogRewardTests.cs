using System.Collections.Generic;
using System.Linq;
using Pelteto.Protocol;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // The bag's bundle recycled (DialogBundle.gevRecycle), the equipment catalog's reward, and the exp potions' max-level stop, as the README runs them.
    public class RecycleAndCatalogRewardTests : HostRun
    {
        const DataCode.Value Sword = (DataCode.Value)33686704, Bow = (DataCode.Value)33621169, ArmorShard = (DataCode.Value)151060482, Gold = (DataCode.Value)151650305;

        [Fact]
        public void the_bundle_recycled_takes_its_equipments_into_shards_by_level_and_grade()
        {
            enterLobby();
            // A level 10 plain armor from the fish shop's selection box: a normal grade's 0.1 a level gives one armor shard.
            touch("DialogMenuManager.openFishShop", "FishShopItem.gevClicked#3", "EquipSelectionPopup.gevGearType", "EquipSelectionPopup.gevPlus", "EquipSelectionPopup.gevPlus",
                "EquipSelectionPopup.eventSlider", "EquipSelectionItem.gevClicked", "EquipSelectionPopup.gevSummonButton");
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "gevOpenSellBundle", "DialogBundle.gevRecycle");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_recycle_item_inventory"), 0, 1, 0), screen);

            screen = touch("gevYes");
            Assert.Contains("itemsCount: 1/100", screen);
            Assert.Equal(6, Account.instance.inventory.getConsumeItemAmount(ArmorShard));

            // The server kept it: the bag asked again holds the mythic plate alone and the shard.
            touch("gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Single(Account.instance.inventory.getItems().OfType<EquipmentItem>());
            Assert.Equal(6, Account.instance.inventory.getConsumeItemAmount(ArmorShard));
        }

        // Only unlocked equipments of the grades and categories asked (CategoryType 1 weapons, 2 gear, 3 accessories) go.
        [Fact]
        public void a_locked_equipment_and_other_grades_and_categories_are_kept()
        {
            enterLobby();
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "GridItemClick.OnClick#1", "ItemTooltip.gevLock");
            Assert.NotEqual(EquipItemLock.None, ((EquipmentItem)Account.instance.inventory.getItem(Sword)).lockState);
            RecycleItemsResult result = null;
            MonoSingleton<SessionManager>.instance.recycleEquipments(Account.instance.id, new List<ItemGrade.Value> { ItemGrade.Value.Normal, ItemGrade.Value.Masterpiece },
                new List<CategoryType> { CategoryType.Weaponry }, 0, (r, value, retry) => result = value);
            touch("screen");
            Assert.Equal(new[] { Account.instance.inventory.getItem(Bow).itemId }, result.recycleItemList.Select(i => i.uid));
            Assert.Empty(result.createdItems);
        }

        [Fact]
        public void an_equipment_catalogs_reward_is_taken_once_into_the_post_box()
        {
            enterLobby();
            touch("DialogMenuManager.openCatalogMenu");
            Assert.Equal(1, Account.instance.equipCatalogs[Sword].hasReward);
            Assert.True(Account.instance.hasCatalogReward());

            string screen = touch("DialogCatalogMenu.gevWeaponCatalog", "EquipmentCatalogItemIcon.gevReceiveReward");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_received_catalog_reward"), L10n.getDataCodeName(Sword)), screen);
            Assert.Equal(0, Account.instance.equipCatalogs[Sword].hasReward);
            PostData last = Account.instance.posts.OrderBy(p => p.id).Last();
            Assert.Equal((Gold, 1000), (last.itemCode, last.itemCount));

            // The server kept it: the catalog asked again has no reward left.
            touch("gevOk", "DialogMenuManager.openCatalogMenu");
            Assert.False(Account.instance.hasCatalogReward());
        }

        // The reward route gives an equipment had whose row carries a reward, once; supporter groups carry none.
        [Theory]
        [InlineData(33686704u, "equip", true)]
        [InlineData(33621169u, "equip", false)]
        [InlineData(33685505u, "equip", false)]
        [InlineData(1300u, "supporter", false)]
        public void the_catalog_reward_is_refused_when_taken_never_had_or_without_a_reward(uint idx, string type, bool takenFirst)
        {
            enterLobby();
            int error = 0;
            void take() => MonoSingleton<SessionManager>.instance.getEquipmentCatalogReward(Account.instance.id, (DataCode.Value)idx, (r, value, retry) => error = r.errorCode);
            if (type == "supporter")
                MonoSingleton<SessionManager>.instance.getSupporterCatalogReward(Account.instance.id, (int)idx, (r, value, retry) => error = r.errorCode);
            else if (takenFirst)
            {
                take();
                touch("screen");
                Assert.Equal(0, error);
                take();
            }
            else
                take();
            touch("screen");
            Assert.Equal((20 << 24) + 1280, error);
        }

        // The exp potions stop at count.max.avatar.level, the top of exp_table: no potion is added once the chosen exp reaches it.
        [Fact]
        public void exp_potions_stop_at_the_top_level()
        {
            touch("gevGuestLogin", "gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
            GameServerStandIn.SetExperienceForTest("Hero", 349000);
            touch("UICharacterSelect.gevStart");
            Assert.Equal(59, Account.instance.activeAvatar.currentLevel);
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 InfoTab", "CharacterStatusView.gevOpenExpPotionDialog", "ExpPotionItem.gevPlusButton#2",
                "ExpPotionItem.gevPlusButton#2");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_exppotion_maxlevel"), screen);
            Assert.Contains("countLabel: 1 / ", screen);

            screen = touch("gevOk", "DialogExpPotion.gevUse");
            Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_exppotion_result"), 500, 60), screen);
            Assert.Equal(60, PropertyTable.maxAvatarLevel);
            Assert.Equal(60, Account.instance.activeAvatar.currentLevel);
            Assert.Contains("expLabel: MAX", screen);
        }
    }
}
