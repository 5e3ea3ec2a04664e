using Xunit;

namespace Pelteto.Tests
{
    // Goods bought into the bag, a stage clear counted for the achievements, the town quests asked again at each opening, and
    // the attendance book at a second login of the day, as the README runs them.
    public class AchievementAndAttendanceTests : HostRun
    {
        // Logout from the settings, and the same guest back into the lobby.
        static string loginAgain()
        {
            return touch("DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevLogout", "gevYes", "gevGuestLogin", "gevNextScene", "UICharacterSelect.gevStart");
        }

        [Fact]
        public void a_candy_bought_goes_into_the_bag_and_is_there_after_a_new_login()
        {
            Assert.Contains("candyAmount: x3", lobby());
            string screen = touch("DialogMenuManager.openShopMenu Item", "ShopItemIcon.gevClicked#2", "gevPayment1", "gevOk");
            Assert.Contains("candyAmount: x4", screen);
            Assert.Equal(900u, Account.instance.cash);

            screen = loginAgain();
            Assert.Contains("candyAmount: x4", screen);
            Assert.Equal(4, Account.instance.inventory.getItemAmount(PropertyTable.fatigueCode));
        }

        [Fact]
        public void a_stage_cleared_reaches_the_stage_achievement_which_is_then_cleared()
        {
            lobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 10",
                "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            string screen = touch("DialogMenuManager.openAchievement");
            Assert.Contains("nameLabel: First Steps\nprogressLabel: 1/1", screen);

            screen = touch("AchievementItem.gevClear#2");
            Assert.Contains("messageLabel: Achievement cleared: First Steps", screen);
            Assert.Contains("nameLabel: First Steps\nprogressLabel: " + L10n.getText("txt_ui_achievement_done"), screen);
        }

        [Fact]
        public void the_quest_popup_asks_the_server_again_each_time_it_opens()
        {
            lobby();
            string screen = touch("DialogMenuManager.openQuestPopup 0");
            Assert.Contains("nameLabel: Shopping Errand\ncountLabel: 0/2", screen);

            touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openShopMenu Item", "ShopItemIcon.gevClicked", "gevPayment1", "gevOk",
                "ShopItemIcon.gevClicked", "gevPayment1", "gevOk", "DialogGameInfoUI.gevClose");
            screen = touch("DialogMenuManager.openQuestPopup 0");
            Assert.Contains("nameLabel: Shopping Errand\ncountLabel: 2/2", screen);
            Assert.Contains("nameLabel: Morning Roll Call\ncountLabel: 1/1", screen);
        }

        [Fact]
        public void the_attendance_book_opens_at_a_second_login_of_the_day_on_the_day_taken()
        {
            lobby();
            loginAgain();
            string screen = touch("DialogMenuManager.openAttendanceMenu");
            Assert.Contains("titleLabel: Daily Attendance", screen);
            Assert.Contains("continuousAttendanceDaysLabel: Day 1", screen);
            // The day's claim was refused: the record of the day taken came with the account.
            Assert.Equal(1, Account.instance.getLastAttendanceRecord().day);
            Assert.Equal(0, TimeManager.dateDiffWithServerTime(Account.instance.getLastAttendanceRecord().recvTime));
        }
    }
}
