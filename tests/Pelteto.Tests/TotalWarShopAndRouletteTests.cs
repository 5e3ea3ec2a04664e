using System;
using Xunit;

namespace Pelteto.Tests
{
    // The total war shop and the roulette's connected time, as the README runs them.
    public class TotalWarShopAndRouletteTests : HostRun
    {
        static string totalwarShop()
        {
            lobby();
            // The help page is closed between opening the lobby and opening the shop, so the
            // returned text is the shop's first screen.
            return touch("DialogMenuManager.openTotalWarLobby", "HelpPage.gevClose", "DialogTotalWarLobby.gevOpenTotalWarShop");
        }

        [Fact]
        public void the_total_war_shop_lists_its_goods_and_refuses_without_adventure_coins()
        {
            string screen = totalwarShop();
            // A fresh account holds no adventure coins, so the 30-coin row cannot be paid.
            Assert.Contains("coin: 0", screen);
            Assert.Contains("refreshButton: Refresh (5 left)", screen);
            Assert.Contains("itemSellCount: 2 left", screen);
            Assert.Contains("priceLabel: 30", screen);

            screen = touch("TotalwarShopItem.gevClicked", "gevPayment1");
            Assert.Contains("messageLabel: You do not have enough adventure coins.", screen);
            // A refused payment leaves the day's stock at two.
            Assert.Contains("itemSellCount: 2 left", screen);
        }

        [Fact]
        public void the_total_war_shop_sells_its_stock_of_the_day_for_coins_and_a_refresh_renews_it()
        {
            totalwarShop();
            // 100 coins won in total wars: the server's and the account's, as ClearResultMenu takes a war's result.
            StandIns.GameServerStandIn.GiveAdventureCoinsForTest(100);
            Account.instance.setAdventureCoin(100);

            string screen = touch("TotalwarShopItem.gevClicked", "gevPayment1");
            // Each payment takes the 30-coin price: 100 falls to 70, then to 40, while the stock
            // drops from two to one, then none.
            Assert.Contains("coin: 70", screen);
            Assert.Contains("itemSellCount: 1 left", screen);
            screen = touch("TotalwarShopItem.gevClicked", "gevPayment1");
            Assert.Contains("coin: 40", screen);
            Assert.DoesNotContain("itemSellCount: 2 left", screen);
            // The account counts both purchases against that goods' code, which marks the row sold
            // out.
            Assert.Equal(2, Account.instance.shopbuyItemList[(DataCode.Value)1291846082].buycount);

            // Sold out for the day: the row asks nothing more; a refresh for sub-cash renews the stock.
            touch("TotalwarShopItem.gevClicked");
            Assert.False(MonoSingleton<CommonPayBox>.instance.isOpen);
            screen = touch("DialogTotalwarShop.gevRefresh", "gevPayment1");
            Assert.Contains("refreshButton: Refresh (4 left)", screen);
            Assert.Contains("itemSellCount: 2 left", screen);
            // The refresh is paid in sub-cash, leaving 990, and lowers the refreshes left from
            // five to four.
            Assert.Equal(990u, Account.instance.subCash);

            screen = touch("TotalwarShopItem.gevClicked#2", "gevPayment1");
            // With 40 coins left, the second row is still refused.
            Assert.Contains("messageLabel: You do not have enough adventure coins.", screen);

            // The goods went to the post box.
            screen = touch("gevOk", "DialogTotalwarShop.gevClose", "DialogMenuManager.openPost");
            // Each of the two purchases arrives as its own post of five of the same item.
            Assert.Equal(2, Account.instance.posts.FindAll(p => p.itemCode == (DataCode.Value)151126017 && p.itemCount == 5).Count);
        }

        [Fact]
        public void the_lobby_asks_the_roulettes_connected_time_and_marks_it_once_the_days_first_term_is_over()
        {
            string screen = lobby();
            Assert.DoesNotContain("[rouletteNew]", screen);
            Assert.Equal(0, Account.instance.rouletteInfo.useCount);
            // Entering the lobby records today's UTC date as the connect time, with no spin used
            // yet.
            Assert.Equal(DateTime.UtcNow.Date, Account.instance.rouletteInfo.connectTimeUTC.Date);

            // Connected 11 minutes today (time.free.gacha.term: 10 for the first spin): the next lobby marks the roulette and
            // the server counts the minutes.
            StandIns.GameServerStandIn.ConnectedForTest(11);
            // Changing avatar and starting again enters the lobby a second time, which asks for
            // the connected time anew.
            screen = touch("gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Contains("[rouletteNew]", screen);
            Assert.Equal(11, Account.instance.rouletteInfo.connectMinute);
        }

        [Fact]
        public void gold_bought_past_a_platform_achievements_mark_completes_it_and_sends_nothing_to_a_store_on_this_platform()
        {
            lobby();
            // The set is read by reflection from the platform service's controller and kept by
            // reference, so later additions show through this variable.
            var completed = (System.Collections.Generic.HashSet<string>)typeof(PlatformAchievementController)
                .GetField("_completedAchievements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(typeof(PlatformGameService).GetField("_achievementController", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(Account.instance.platformGameService));
            Assert.Empty(completed);

            touch("DialogGameInfoLobby.gevBuyGold", "ShopItemIcon.gevClicked", "gevPayment1", "gevOk");
            // The purchase carries the gold past 105000, so the achievement of that name joins the
            // set.
            Assert.Equal(110000u, Account.instance.gold);
            Assert.Contains("achievement_gold_105000", completed);
            // Only Game Center (iOS) and Google Play (Android) take it; the Google Play stand-in has no signed-in player.
            Assert.Null(GooglePlayManager.Instance.player);
        }
    }

    // The publisher's terms and notices, turned on for the host by the setting PELTETO_UDW.
    public class TermsAndNoticeTests : HostRun, IDisposable
    {
        // Set before the host starts (field initializers run before the base constructor).
        readonly bool udw = set("1");

        static bool set(string value)
        {
            Environment.SetEnvironmentVariable("PELTETO_UDW", value);
            // Returns true for any value but null, so udw records that the variable was set.
            return value != null;
        }

        /// <summary>
        /// The class implements IDisposable itself, so this hiding method runs at the end of each
        /// test. It removes the variable before the base disposal, so other test classes run
        /// without it.
        /// </summary>
        public new void Dispose()
        {
            set(null);
            base.Dispose();
        }

        [Fact]
        public void the_title_asks_for_the_terms_once_and_shows_the_notices_before_the_start()
        {
            string screen = touch("screen");
            // Both the field and the game's own switch must agree that the publisher's flow is on.
            Assert.True(udw && Ftt.shouldUseUdw);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Four33Terms>());
            touch("Four33Terms.gevAgreement");
            Assert.True(Settings.isTermsAgreed());

            screen = touch("gevGuestLogin");
            // The touch message appears only after both notices are closed.
            Assert.DoesNotContain("[touchMessage]", screen);
            touch("EventNotice.gevClose");
            screen = touch("GameNotice.gevOk");
            Assert.Contains("[touchMessage]", screen);
        }

        [Fact]
        public void agreed_terms_are_not_asked_again_and_notices_turned_off_by_the_udw_check_are_skipped()
        {
            touch("Four33Terms.gevAgreement", "gevGuestLogin", "EventNotice.gevClose", "GameNotice.gevOk");
            StandIns.GameServerStandIn.DisableNoticesForTest();
            string screen = touch("gevLogout", "gevGuestLogin");
            Assert.Null(UnityEngine.Object.FindObjectOfType<Four33Terms>());
            // The notices are marked as turned off, so the touch message shows with nothing to
            // close.
            Assert.True(MonoSingleton<Four33Manager>.instance.isNoticeDisabled);
            Assert.Contains("[touchMessage]", screen);
        }
    }
}
