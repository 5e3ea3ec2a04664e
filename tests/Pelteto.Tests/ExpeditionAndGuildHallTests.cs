/*
 * Plays whole lobby flows through HostRun's touch, which takes a sequence of gesture strings and
 * returns the screen text the assertions search, and checks that text along with Account state.
 * Expedition tests clear a region by playing its stages, register members, then use
 * GameServerStandIn to finish the trip and collect rewards. Guild hall tests join an existing
 * guild first; the last tests open the fishing net and relationship screens.
 */
using System.Linq;
using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // Expeditions, the guild hall and its shop, relationships and the fish bowl list from the lobby, through the host and the
    // server stand-ins.
    public class ExpeditionAndGuildHallTests : HostRun
    {
        /// <summary>
        /// Scene code looked up among the avatar's cleared stages after all seven stages are
        /// played.
        /// </summary>
        const uint firstRegionLastStage = 838926615; // stage 1-1-7, normal

        [Fact]
        public void expedition_a_supporter_and_the_avatar_sent_to_a_region_whose_last_stage_is_cleared()
        {
            lobby();
            // The region's seven stages played in turn from the world map, the bag's best gear worn (the second stage's goblins
            // are too strong for a hero without it).
            touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "InventoryController.gevAutoEquip", "DialogMenuManager.openWorldMap Mission");
            // Each pass selects stage N on the map, starts it, waits, fires the result animation
            // event and returns to the lobby.
            for (int stage = 1; stage <= 7; stage++)
                touch("WorldMapStageButton.gevClicked#" + stage, "StageInfoController.gevGameStart", "wait 60", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            Assert.True(Account.instance.activeAvatar.isClearedStageBySceneCode((DataCode.Value)firstRegionLastStage));
            Assert.Equal(257, Account.instance.clearedRegion);
            touch("DialogGameInfoUI.gevClose");

            // The first card of the opening tab and then the first card of the avatar tab are
            // selected, so two members are registered, shown as 2 of 10.
            string screen = touch("DialogMenuManager.openExpedition", "ExpeditionSelectCardGridItem.gevClicked#1", "DialogExpeditionRegister.gevAvatarTab",
                "ExpeditionSelectCardGridItem.gevClicked#1");
            Assert.Contains("expeditionCount: 2 / 10", screen);
            Assert.Contains("regionName: Mossy Woods", screen);

            screen = touch("DialogExpeditionRegister.gevSendExpedition");
            // Remaining time is matched only down to the minute, since seconds pass between
            // sending and reading the screen.
            Assert.Contains("Name: Mossy Woods\nAvatar: Hero\nTime: 00:29:", screen);
            Assert.Contains("Name: Mossy Woods\nAvatar: Bram\nTime: 00:29:", screen);
            Assert.Equal(2, Account.instance.expeditions.Count);
            // The supporter's expedition has avatar id 0 and a non-zero npcCode, which tells it
            // apart from the avatar's own.
            Assert.Single(Account.instance.expeditions, e => e.avatarId == 0 && e.npcCode != 0);

            // Half an hour later: Hero's expedition comes back with the region's exp and gold.
            GameServerStandIn.FinishExpeditionsForTest("Hero");
            // Balances are taken just before receiving so the reward is checked as a difference:
            // 500 gold and 100 exp.
            uint gold = Account.instance.gold;
            ulong exp = Account.instance.activeAvatar.currentExperience;
            screen = touch("DialogExpedition.gevReceive 1");
            Assert.Contains("title: Expedition complete", screen);
            Assert.Contains("exp: 100\ngold: 500", screen);
            Assert.Equal(gold + 500, Account.instance.gold);
            Assert.Equal(exp + 100, Account.instance.activeAvatar.currentExperience);
            Assert.Single(Account.instance.expeditions);
        }

        [Fact]
        public void expedition_without_members_sends_nothing_and_a_locked_region_is_refused()
        {
            lobby();
            // Sending with nothing selected is a no-op: the count stays 0 and no expedition
            // exists.
            string screen = touch("DialogMenuManager.openExpedition", "DialogExpeditionRegister.gevSendExpedition");
            Assert.Contains("expeditionCount: 0 / 10", screen);
            Assert.Empty(Account.instance.expeditions);

            // The first region's last stage is not cleared in this test, so sending there is
            // refused with a message that gevOk dismisses.
            screen = touch("ExpeditionSelectCardGridItem.gevClicked#1", "DialogExpeditionRegister.gevSendExpedition");
            Assert.Contains("The region opens once its last stage is cleared.", screen);
            touch("gevOk");
            Assert.Empty(Account.instance.expeditions);
        }

        // Rowan's guild Embers joined from the founding screen; its main screen open.
        static readonly string[] joinEmbers = { "DialogMenuManager.openGuildEstablish false", "gevSearch", "input inputName Embers", "gevSearchGuild", "gevJoinGuild" };

        [Fact]
        public void guild_hall_entered_from_the_guild_main_screen_with_its_level_up_popup()
        {
            lobby();
            touch(joinEmbers);
            string screen = touch("DialogGuildMain.gevGuildHall");
            // Entering the hall both switches the scene type and marks the account as inside the
            // guild hall.
            Assert.Equal(SceneType.GuildHall, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.True(Account.instance.isInGuildHall);
            // The level-up popup's text appears only while the popup is open, before and after
            // this pair of gestures.
            Assert.DoesNotContain("levelUpPopupLevel", screen);

            screen = touch("GuildHallItemController.gevLevelUpPopup GuildHall");
            Assert.Contains("levelUpPopupLevel: Lv.1", screen);
            screen = touch("GuildHallItemController.gevCloseLevelUpPopup");
            Assert.DoesNotContain("levelUpPopupLevel", screen);
        }

        [Fact]
        public void guild_shop_lists_its_goods_and_refuses_a_buy_without_guild_coins()
        {
            lobby();
            touch(joinEmbers);
            string screen = touch("DialogGuildMain.gevGuildHall", "GuildHallItemController.gevGuildShop");
            Assert.Contains("titlebar: Lv1 Guild Shop", screen);
            // Goods carry their own stock and price; the first listed costs 30 coins with 3 left,
            // and that is the one the click below targets.
            Assert.Contains("itemAmount: x5\nitemSellCount: 3 left\npriceLabel: 30", screen);
            Assert.Contains("itemAmount: x5\nitemSellCount: 2 left\npriceLabel: 50", screen);

            screen = touch("GuildShopItem.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: Not enough guild coins.", screen);
            // With no guild coins the buy is refused and the first item's stock stays at 3.
            Assert.Contains("itemSellCount: 3 left", screen);
        }

        [Fact]
        public void fish_bowl_list_shows_each_kind_held_best_grade_first()
        {
            lobby();
            // sleep 3 passes between starting to fish and opening the net popup, so there are fish
            // to list.
            string screen = touch("FishingController.startFishing", "sleep 3", "DialogMenuManager.openFishingNetPopup");
            // Rows come in grade and name pairs; the masterpiece grade is listed before the normal
            // one, each kind once with its count.
            Assert.Contains("itemGrade: [1D88DB]Masterpiece Fish[-]\nitemNameAndAmount: Silver Carp x 3\nitemGrade: [FFFFFF]Normal Fish[-]\nitemNameAndAmount: Perch x 1", screen);
        }

        [Fact]
        public void relationship_of_held_supporters_activated_and_one_with_a_member_missing_refused()
        {
            lobby();
            string screen = touch("DialogMenuManager.openRelationshipMenu");
            // The first bond's members are all held, so it shows Ready; the second lacks a member
            // and shows Locked.
            Assert.Contains("nameLabel: Old Comrades\nstateLabel: Ready\nnameLabel: Sharp Eyes\nstateLabel: Locked", screen);

            screen = touch("RelationshipItem.gevActivate");
            Assert.Contains("nameLabel: Old Comrades\nstateLabel: Active", screen);
            // Activation is checked on the account's relationship manager, not only on screen.
            Assert.True(Account.instance.relationshipMgr.relationships[(DataCode.Value)1550].isActivated);

            // #2 targets the second, Locked bond; the refusal leaves it inactive.
            screen = touch("RelationshipItem.gevActivate#2");
            Assert.Contains("messageLabel: You need every member of this bond first.", screen);
            Assert.False(Account.instance.relationshipMgr.relationships[(DataCode.Value)1551].isActivated);
        }
    }
}
