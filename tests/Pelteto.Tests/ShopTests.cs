/*
 * Runs the shop, store purchases, post box, attendance, quests, achievements, settings and coupons
 * from the lobby by touches. Each step checks the screen text and the account's currency, bag or
 * posts. Where the server's own refusal matters, the test calls SessionManager directly, skipping
 * the dialogs' checks. Program.Settle then runs the host until the answer's callback has run, and
 * the test asserts the error code. The starting account holds 100000 gold and 1000 cash.
 */
using Host;
using Xunit;

namespace Pelteto.Tests
{
    // The shop, the post box and the settings, from the lobby, as the README runs them.
    public class ShopTests : HostRun
    {
        /// <summary>
        /// The HP potion sold in fives by the item shop's first row.
        /// </summary>
        const DataCode.Value HpPotion = (DataCode.Value)151126017;

        [Fact]
        public void the_shop_shows_its_categories_and_items_and_sells_for_gold_and_cash()
        {
            lobby();
            string screen = touch("DialogMenuManager.openShopMenu Item");
            Assert.Contains("typeLabel: Items", screen);
            Assert.Contains("typeLabelDeactivated: Gems", screen);
            Assert.Contains("itemName: HP Potion x5", screen);

            // Five potions cost 1000 gold: 100000 becomes 99000.
            screen = touch("ShopItemIcon.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: Purchase complete.", screen);
            touch("gevOk");
            Assert.Equal(99000u, Account.instance.gold);
            Assert.Equal(5, Account.instance.inventory.getConsumeItemAmount(HpPotion));

            // The gold row sells 10,000 gold for 10 cash: gold goes from 99000 to 109000 and cash
            // from 1000 to 990.
            screen = touch("DialogGameInfoLobby.gevBuyGold", "ShopItemIcon.gevClicked", "gevPayment1", "gevOk");
            Assert.Contains("itemName: 10,000 Gold", screen);
            Assert.Equal(109000u, Account.instance.gold);
            Assert.Equal(990u, Account.instance.cash);
        }

        [Fact]
        public void not_enough_currency_is_refused_and_nothing_is_paid()
        {
            lobby();
            // The third row costs more gems than held. It is refused, leaving cash at 1000 and no
            // raid ticket added.
            string screen = touch("DialogMenuManager.openShopMenu Item", "ShopItemIcon.gevClicked#3", "gevPayment1");
            Assert.Contains("messageLabel: You do not have enough gems.", screen);
            Assert.Equal(1000u, Account.instance.cash);
            Assert.Equal(0u, Account.instance.raidTicket);
        }

        [Fact]
        public void an_unpaid_store_purchase_shows_the_failure_and_gives_nothing()
        {
            lobby();
            // Unless approved beforehand, the store answers unpaid: the failure message shows and
            // cash stays at 1000.
            string screen = touch("DialogGameInfoLobby.gevBuyCash", "ShopItemIcon.gevClicked");
            Assert.Contains("itemName: 100 Gems", screen);
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_inapp_invigorate_payment"), screen);
            Assert.Equal(1000u, Account.instance.cash);

            // Finishing the started purchase without the store's receipt is refused by the server too.
            RequestResultCode? result = null;
            // Finishing with an empty receipt is refused with (20 << 24) + 1403, which is
            // 335545723.
            MonoSingleton<SessionManager>.instance.finishPurchase(Account.instance.id, "pelteto.gems.100", "", Rs2AppInfo.market, "", "",
                (code, value, retry) => result = code);
            Program.Settle();
            Assert.Equal((20 << 24) + 1403, result.Value.errorCode);
        }

        [Fact]
        public void a_store_purchase_the_store_approves_gives_its_gems_once()
        {
            lobby();
            // Only the next purchase is approved, so the 100 gems are given once: cash goes from
            // 1000 to 1100.
            UnityEngine.Purchasing.StandInStore.ApproveNextPurchaseForTest("test-receipt");
            string screen = touch("DialogGameInfoLobby.gevBuyCash", "ShopItemIcon.gevClicked");
            Assert.Contains("messageLabel: Purchase complete.", screen);
            Assert.Equal(1100u, Account.instance.cash);

            // The store's next answer is unpaid again.
            screen = touch("gevOk", "ShopItemIcon.gevClicked");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_inapp_invigorate_payment"), screen);
            Assert.Equal(1100u, Account.instance.cash);
        }

        [Fact]
        public void the_post_box_lists_posts_and_claims_one_and_all()
        {
            lobby();
            string screen = touch("DialogMenuManager.openPost");
            Assert.Contains("nameLabel: Raid Ticket", screen);
            Assert.Contains("countLabel: x3", screen);

            // Receiving the first post adds its three raid tickets to the account.
            screen = touch("PostItem.gevReceive");
            Assert.Contains("messageLabel: Received Raid Ticket x3.", screen);
            Assert.Equal(3u, Account.instance.raidTicket);

            // The welcome gold and the first day's attendance gold.
            touch("gevOk", "DialogPost.gevReceiveAll");
            // The welcome gold and the attendance reward of 1,000 gold add 2,000: 100000 becomes
            // 102000.
            Assert.Equal(102000u, Account.instance.gold);
            Assert.Empty(Account.instance.posts);
        }

        [Fact]
        public void a_claimed_post_cannot_be_claimed_twice()
        {
            lobby();
            touch("DialogMenuManager.openPost");
            // The post's id is taken before it is claimed, since claiming removes it from the
            // list.
            PostId claimed = Account.instance.posts[0].postId;
            touch("PostItem.gevReceive", "gevOk");

            RequestResultCode? result = null;
            MonoSingleton<SessionManager>.instance.receivePost(Account.instance.id, claimed, (code, value, retry) => result = code);
            Program.Settle();
            // The second claim is refused with (20 << 24) + 1420, and the tickets stay at 3.
            Assert.Equal((20 << 24) + 1420, result.Value.errorCode);
            Assert.Equal(3u, Account.instance.raidTicket);
        }

        [Fact]
        public void the_lobby_claims_the_day_of_attendance_once_and_the_book_shows_it()
        {
            lobby();
            string screen = touch("DialogMenuManager.openAttendanceMenu");
            Assert.Contains("titleLabel: Daily Attendance", screen);
            Assert.Contains("rewardName: Gold x1,000", screen);
            // Entering the lobby already claimed day 1, so a direct claim is refused as already
            // received.
            Assert.Equal(1, Account.instance.getLastAttendanceRecord().day);

            RequestResultCode? result = null;
            MonoSingleton<SessionManager>.instance.getAttendanceReward(Account.instance.id, (code, value, retry) => result = code);
            Program.Settle();
            Assert.Equal(PropertyTable.alreadyReceivedAttendanceReward, result.Value.errorCode);
        }

        [Fact]
        public void the_quest_popup_shows_the_town_quests_with_the_progress_the_server_counts()
        {
            lobby();
            // Town quests whose progress is counted on the server: one complete at 1/1 and one at
            // 0/2.
            string screen = touch("DialogMenuManager.openQuestPopup 0");
            Assert.Contains("nameLabel: Morning Roll Call", screen);
            Assert.Contains("countLabel: 1/1", screen);
            Assert.Contains("countLabel: 0/2", screen);
        }

        [Fact]
        public void an_event_quest_reached_gives_its_reward_once_and_one_not_reached_none()
        {
            lobby();
            string screen = touch("DialogLobby.gevEventQuest");
            Assert.Contains("progress: 1/1", screen);
            Assert.Contains("progress: 0/3", screen);

            // The reached quest's reward is given and the count reads 1/2.
            screen = touch("EventQuestItem.gevReward");
            Assert.Contains("messageLabel: " + L10n.getText("txt_ui_quest_desc_reward"), screen);
            Assert.Contains("count: 1/2", screen);

            // Claiming it again is refused with (20 << 24) + 1432; the unreached second row is
            // refused with 1431.
            screen = touch("gevOk", "EventQuestItem.gevReward");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1432)), screen);

            screen = touch("gevOk", "EventQuestItem.gevReward#2");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1431)), screen);
        }

        [Fact]
        public void an_achievement_reached_is_cleared_once_for_its_bonus_and_one_not_reached_is_refused()
        {
            lobby();
            string screen = touch("DialogMenuManager.openAchievement");
            Assert.Contains("nameLabel: A Hero Is Born", screen);
            Assert.Contains("progressLabel: 0/1", screen);

            // Clearing the reached achievement marks it done and raises the strength record to 1.
            screen = touch("AchievementItem.gevClear");
            Assert.Contains("progressLabel: " + L10n.getText("txt_ui_achievement_done"), screen);
            Assert.Equal(1, Account.instance.achieveMgr.achievementRecord.strength);

            // A second clear is refused with the same 1432 code as a repeated quest reward, and
            // strength stays 1.
            screen = touch("gevOk", "AchievementItem.gevClear");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1432)), screen);
            Assert.Equal(1, Account.instance.achieveMgr.achievementRecord.strength);

            // The second achievement isn't reached and is refused with (20 << 24) + 1441.
            screen = touch("gevOk", "AchievementItem.gevClear#2");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1441)), screen);
        }

        [Fact]
        public void settings_switch_sound_and_language_show_the_account_and_log_out_to_the_title()
        {
            lobby();
            // The BGM switch turns background music off and the account id label shows the
            // account's numeric id.
            string screen = touch("DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevBgm");
            Assert.Contains("accountIdLabel: Account ID " + (ulong)Account.instance.id, screen);
            Assert.False(AudioManager.isBgmOn());

            // The fatigue reminder is read first so the assert holds whichever way it starts.
            bool fatigueReminder = MonoSingleton<NotificationService>.instance.getSettingNotification(NotificationType.Fatigue);
            touch("SettingsController.gevPush Fatigue");
            Assert.NotEqual(fatigueReminder, MonoSingleton<NotificationService>.instance.getSettingNotification(NotificationType.Fatigue));

            // The language is switched to Japanese, and the settings labels are redrawn in it.
            screen = touch("input languagePopupList ja", "SettingsController.gevLanguageChanged");
            Assert.Equal("ja", Settings.currentLanguage);
            Assert.Contains("accountIdLabel: アカウントID", screen);

            screen = touch("SettingsController.gevAccountInfo");
            Assert.Contains("avatarName: Hero", screen);

            touch("AccountInfoPopup.gevClose", "SettingsController.gevLogout", "gevYes");
            Assert.False(MonoSingleton<GameManager>.instance.isLoggedIn);
            // touch with no arguments returns the current screen, which is the login screen after
            // logging out.
            Assert.Contains("[login]", touch());
        }

        [Fact]
        public void an_empty_short_or_unknown_coupon_is_refused_and_a_known_one_works_once()
        {
            lobby();
            // The trailing space sets an empty input, which is refused on the device with the
            // empty message.
            string screen = touch("DialogGameInfoLobby.gevOpenSettingsPopup", "gevCoupon", "input couponInput ", "gevSendCoupon");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_coupon_empty"), screen);

            // A too-short code is refused on the device as wrong, without a request.
            screen = touch("gevOk", "input couponInput SHORT", "gevSendCoupon");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_coupon_wrong"), screen);

            // A code of 17 letters passes the device's checks but is unknown to the server: error
            // (20 << 24) + 1410.
            screen = touch("gevOk", "input couponInput ABCDEFGHIJKLMNOPQ", "gevSendCoupon");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1410)), screen);

            screen = touch("gevOk", "input couponInput PELTETOWELCOME01", "gevSendCoupon");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_coupon_complete"), screen);

            // The used coupon sent again is refused with 1411.
            screen = touch("gevOk", "gevCoupon", "input couponInput PELTETOWELCOME01", "gevSendCoupon");
            Assert.Contains("messageLabel: " + L10n.getDataCodeDesc((DataCode.Value)((20 << 24) + 1411)), screen);
        }
    }
}
