/*
 * Runs lobby and stage flows through the host: a mission stage's music and the /dmeter damage
 * meter, the square's critter, the sales popup's gating, closing and purchase, and the full
 * stamina reminder. The sales popup tests clear the per-offer "seen" key in PlayerPrefs first,
 * because that key stores whether the popup was shown.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // A stage's music and damage meter, the square's critters, the lobby's sales popup, notices and notifications, through the host.
    public class DamageMeterAndSalesPopupTests : HostRun
    {
        [Fact]
        public void a_stage_plays_its_music_and_the_chat_command_opens_the_damage_meter_filled_from_the_battle()
        {
            enterLobby();
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 10");
            // After ten waited steps the stage has finished, and its playlist controller is
            // playing the field music.
            Assert.Equal("BGM_Field_01", Object.FindObjectOfType<PlaylistController>().PlaylistName);
            Assert.True(PlayManager.instance.isFinished);

            string screen = touch("HudController.gevOpenChatDialog", "input chatInput /dmeter", "gevSend");
            // The /dmeter command opens the damage meter, not the chat window.
            Assert.False(ChatManager.instance.wasChatWindowOpened);
            Assert.True(MonoSingleton<CommonDamageMeter>.instance.wasDamageMeterOpened);
            DamageMeterManager meter = Singleton<DamageMeterManager>.instance;
            // Both sides must have dealt damage, or the ranked labels below would have no first
            // entry to read.
            Assert.True(meter.totoaDealAlly > 0 && meter.totalDealEnemy > 0);
            Assert.Contains("_totalDamageLeftSideLabel: " + L10n.toIntString(meter.totoaDealAlly), screen);
            // The hero and the party's supporter share the allies' damage, the first of them ranked first.
            Assert.Contains("_nameLabel: 1. " + meter.getDealMeterAlly()[0].Value.name, screen);
            Assert.Contains("_nameLabel: 1. " + meter.getDealMeterEnemy()[0].Value.name, screen);

            // The allies' side: what the hero took.
            screen = touch("DialogDamageMeter.gevSelectAllyStatus");
            Assert.Contains("_totalDamageLeftSideLabel: " + L10n.toIntString(meter.totalAllyDealtDamage), screen);
            // What the allies took equals what the enemies dealt.
            Assert.Equal(meter.totalDealEnemy, meter.totalAllyDealtDamage);

            touch("HudController.gevOpenChatDialog", "input chatInput /dmeter", "gevSend");
            // A second /dmeter closes the meter, so a touch with no steps shows no name labels.
            Assert.DoesNotContain("_nameLabel", touch());
        }

        [Fact]
        public void a_critter_near_the_player_shows_in_the_square_with_its_skin_and_wanders()
        {
            enterLobby();
            // The rabbit is looked up by its clone name under the critter controller.
            Transform rabbit = Object.FindObjectOfType<CritterController>().transform.Find("c_Rabbit(Clone)");
            Assert.True(rabbit.gameObject.activeInHierarchy);
            Assert.Equal("rabbit_brown", rabbit.GetComponentInChildren<Renderer>().material.mainTexture.name);

            Vector3 start = rabbit.position;
            // Runs up to 900 frames of 1/30 s each, about 30 seconds, and stops as soon as the
            // rabbit moves.
            for (int frame = 0; frame < 30 * 30 && rabbit.position == start; frame++) EngineLoop.RunFrame(1f / 30f);
            Assert.NotEqual(start, rabbit.position);
        }

        /// <summary>
        /// The offer's item code, used to clear its "seen" key and to find its name and description
        /// on the screen.
        /// </summary>
        const DataCode.Value potionChest = (DataCode.Value)1174406870;

        // A player who has played the second stage tutorial (after stage 2-6; the game server's record, which the account
        // brings), and has not seen today's offer on this device.
        static void veteranAtCharacterSelect()
        {
            // Clearing the seen key makes the offer count as unseen for today.
            PlayerPrefs.DeleteKey("Settings.salesPopupSeen." + (uint)potionChest);
            touch("gevGuestLogin");
            StandIns.GameServerStandIn.PlayTutorialForTest((int)Protocol.TutorialCategory.stageEnter_2);
            touch("gevNextScene", "gevNext", "input inputName Hero", "gevCreate");
        }

        [Fact]
        public void a_new_player_gets_no_sales_popup_before_the_second_stage_tutorial()
        {
            PlayerPrefs.DeleteKey("Settings.salesPopupSeen." + (uint)potionChest);
            string screen = enterLobby();
            // The new account has not played the second stage tutorial, so the lobby shows no
            // popup even though the seen key is cleared.
            Assert.False(Singleton<Account>.instance.isPlayedTutorial(Protocol.TutorialCategory.stageEnter_2));
            Assert.DoesNotContain(L10n.getDataCodeName(potionChest), screen);
        }

        [Fact]
        public void the_lobby_opens_the_days_sales_popup_once_the_tutorial_allows_it_and_a_closed_one_stays_closed_for_the_day()
        {
            veteranAtCharacterSelect();
            string screen = touch("UICharacterSelect.gevStart");
            // The lobby opens straight into the sales popup menu, not the main menu.
            Assert.Equal(SceneSubType.SalesPopupMenu, MonoSingleton<DialogMenuManager>.instance.currnetMenu);
            Assert.Contains("itemName: " + L10n.getDataCodeName(potionChest), screen);
            Assert.Contains("itemDesc: " + L10n.getDataCodeDesc(potionChest), screen);

            // Closed, it is seen for the day: the lobby opens it no more.
            screen = touch("DialogSalesPopup.gevClose");
            Assert.DoesNotContain("itemName:", screen);
            touch("DialogGameInfoLobby.gevChangePlayAvatar");
            // Going back to character select and entering again doesn't reopen the popup, because
            // closing it marked it seen.
            Assert.DoesNotContain("itemName:", touch("UICharacterSelect.gevStart"));
            Assert.False(Singleton<Account>.instance.shouldOpenSalesPopup());
        }

        [Fact]
        public void the_sales_popups_offer_is_bought_in_the_shops_package_tab()
        {
            veteranAtCharacterSelect();
            touch("UICharacterSelect.gevStart");
            string screen = touch("DialogSalesPopup.gevBuy");
            Assert.Equal(SceneSubType.ShopMenu, MonoSingleton<DialogMenuManager>.instance.currnetMenu);
            Assert.Contains("itemCost: 300", screen);

            screen = touch("ShopItemIcon.gevClicked", "gevPayment1");
            // Paying with the first payment option takes the cost from cash.
            Assert.Equal(700u, Account.instance.cash);
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_shop_purchase_succeed"), screen);
        }

        [Fact]
        public void spending_stamina_again_schedules_the_full_stamina_reminder_and_the_settings_switch_cancels_it()
        {
            // A reference to the controller's scheduled notifications, read before and after each
            // step to count what was added or removed.
            var notifications = UM_NotificationController.Instance.Scheduled;
            enterLobby();
            // The reminder switched on (the settings keep the switch on this device).
            MonoSingleton<NotificationService>.instance.setSettingNotification(NotificationType.Fatigue, true);
            // From full stamina the countdown starts after the reminder is asked for: none yet (its time is unknown).
            touch("DialogMenuManager.openWorldMap Mission", "WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart", "wait 10", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby");
            // Counted after the first stage has spent stamina, so the count covers only what the
            // second stage's spending adds.
            int before = notifications.Count;
            touch("WorldMapStageButton.gevClicked", "StageInfoController.gevGameStart");
            Avatar avatar = Account.instance.activeAvatar;
            // The points still missing from the maximum, each one worth ten minutes of refill, as
            // used below.
            int missing = (int)avatar.getMaxFatigueLimit() - avatar.fatigue;
            // Ten minutes a point; none falls in the quiet hours (21:00 to 8:00).
            System.DateTime full = TimeManager.serverTime.AddMinutes(10 * missing);
            // If full stamina falls between 21:00 and 8:00 by server time, nothing is scheduled,
            // so the test only checks the count and stops.
            if (full.Hour >= 21 || full.Hour < 8)
            {
                Assert.Equal(before, notifications.Count);
                return;
            }
            var reminder = notifications.Values.Last();
            Assert.Equal(before + 1, notifications.Count);
            Assert.Equal(L10n.getText("txt_msg_fullfatigue"), reminder.message);
            // For example, 3 missing points place the reminder between 29 and 30 minutes after
            // now, in UTC.
            Assert.InRange(reminder.fireTime, System.DateTime.UtcNow.AddMinutes(10 * missing - 1), System.DateTime.UtcNow.AddMinutes(10 * missing));

            touch("wait 10", "GuiAnimationEventHandler.gavEvent", "ClearResultMenu.gevLobby", "DialogGameInfoLobby.gevOpenSettingsPopup", "SettingsController.gevPush Fatigue");
            Assert.False(MonoSingleton<NotificationService>.instance.getSettingNotification(NotificationType.Fatigue));
            // Switching the setting off removes the scheduled reminder, so the count goes back to
            // what it was before.
            Assert.Equal(before, notifications.Count);
            // Switched back on, so the stored setting is left as this test found it at its start.
            MonoSingleton<NotificationService>.instance.setSettingNotification(NotificationType.Fatigue, true);
        }
    }
}
