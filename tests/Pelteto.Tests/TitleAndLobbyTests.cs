/*
 * Drives the title and the lobby through HostRun's touch and checks the text it returns, which
 * holds "name: text" lines and bracketed markers such as [login] and [messageBox], along with
 * singletons such as Account, Settings and SceneManager. restart simulates a new start on the same
 * device, so a test can check what a later start makes of kept state: the chosen language and an
 * installed asset update. The update test builds a zipped table in a temporary folder and names
 * that folder in PELTETO_UPDATE_BUNDLES before restarting. Its finally clears the variable, the
 * updater and both folders, so no other test finds the update already installed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Host;
using Lnk;
using UnityEngine;
using Xunit;

namespace Pelteto.Tests
{
    // The title and the lobby as a user meets them: the title's parts, the kept settings, the lobby's header, a menu
    // reopened in the lobby, the asset update's download (see README, "Title").
    public class TitleAndLobbyTests : HostRun
    {
        // A new start of the program on the same device (the same PlayerPrefs and files).
        static void restart()
        {
            // Stopping comes first and starting last. Between them the engine loop, the settings
            // and every loaded data table are dropped, so the next start can rebuild them only
            // from what the device kept.
            Program.Stop();
            EngineLoop.Reset();
            Settings.destroy();
            Singleton<DataTableLoader>.instance.unloadAll();
            Program.Start();
        }

        [Fact]
        public void the_title_hides_its_update_parts_when_loaded_and_the_back_button_asks_to_quit()
        {
            // With nothing to touch, touch returns the title as it stands. When loading is done it
            // shows login, and the update's progress label, message and message box are all
            // absent.
            string screen = touch();
            Assert.Contains("[login]", screen);
            Assert.DoesNotContain("progressLabel:", screen);
            Assert.DoesNotContain("message:", screen);
            Assert.DoesNotContain("[messageBox]", screen);

            // This call stands in for the back button and must open the quit question in a message
            // box.
            screen = touch("TitleSceneController.quit");
            Assert.Contains("messageLabel: " + L10n.getText("txt_msg_do_you_want_to_quit"), screen);
            Assert.Contains("[messageBox]", screen);

            // Answering no closes the box and leaves the title showing login again.
            screen = touch("gevNo");
            Assert.DoesNotContain("[messageBox]", screen);
            Assert.Contains("[login]", screen);
        }

        [Fact]
        public void the_language_kept_in_the_settings_is_the_language_the_next_start_loads_its_tables_in()
        {
            // The UI culture is process-wide, so the earlier one is kept here and put back in
            // finally, whether the assertions pass or throw.
            CultureInfo culture = CultureInfo.CurrentUICulture;
            try
            {
                // Japanese as the system culture means that English after the restart can only
                // come from the kept setting.
                CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
                // Picking en in the popup and firing the change switches the loaded texts at once.
                touch("input langPopupList en", "gevLanguageChanged");
                Assert.Equal("Yes", L10n.getText("txt_ui_yes"));

                restart();
                Assert.Equal("en", Settings.currentLanguage);
                Assert.Equal("Yes", L10n.getText("txt_ui_yes"));
                // The quit question also comes up in English, so the tables themselves were loaded
                // in the kept language.
                Assert.Contains("messageLabel: Quit the game?", touch("TitleSceneController.quit"));
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void the_lobbys_header_shows_a_purchase_made_from_a_menu()
        {
            // The header's gold starts at 100,000, the text the last assertion must no longer
            // find.
            enterLobby();
            // The shop's first item is bought with the first payment option and confirmed, then
            // the menu closes, so the returned screen is the lobby's header after the purchase.
            string screen = touch("DialogMenuManager.openShopMenu Item", "ShopItemIcon.gevClicked", "gevPayment1", "gevOk", "DialogGameInfoUI.gevClose");
            Assert.True(Account.instance.gold < 100000);
            // The header must show the new balance, formatted the way toIntString formats it.
            Assert.Contains("goldText: " + L10n.toIntString<uint>(Account.instance.gold), screen);
            Assert.DoesNotContain("goldText: 100,000", screen);
        }

        [Fact]
        public void back_in_the_lobby_the_open_menu_shows_the_avatar_with_the_squares_player()
        {
            enterLobby();
            // The inventory opens with its arguments as they stand, then the play avatar is
            // changed and the character select started. The check is that this leaves the lobby
            // and its menu in place.
            string screen = touch("DialogMenuManager.openInventory 16842752 NormalParty1 BagTab", "DialogGameInfoLobby.gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Equal(SceneType.Lobby, MonoSingleton<SceneManager>.instance.currentSceneType);
            Assert.NotNull(MonoSingleton<SquareManager>.instance.localPlayer);
            Assert.Contains("titleText: " + L10n.getText("txt_ui_inventory"), screen);
            // The job name must be the active avatar's, so the reopened menu shows the avatar just
            // chosen.
            Assert.Contains("playerJobNameLabel: " + L10n.getDataCodeName(Account.instance.activeAvatar.dataCode), screen);
        }

        [Fact]
        public void an_update_is_asked_with_its_size_downloaded_with_its_progress_loaded_and_current_at_the_next_start()
        {
            // The update server's folder: the English texts' bundle with the quit question changed.
            string folder = Path.Combine(Path.GetTempPath(), "pelteto-bundles-" + Guid.NewGuid().ToString("N"));
            // The installed bundles are kept under persistentDataPath. The finally deletes them so
            // that no later start finds this update already current.
            string installed = Path.Combine(Application.persistentDataPath, "AssetBundles");
            // Inside the folder, the bundle's path tables/l10n/en mirrors the Resources path of
            // the English table it replaces.
            Directory.CreateDirectory(Path.Combine(folder, "tables", "l10n"));
            string bundle = Path.Combine(folder, "tables", "l10n", "en");
            // The bundle is a zip with one entry, l10n_table.xml. It holds the built-in English
            // table with only the quit question changed, so seeing the changed text proves the
            // bundle's table is in use. The usings close the writer and the archive before the
            // file's size is read.
            using (ZipArchive zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("l10n_table.xml").Open()))
                writer.Write(Resources.Load<TextAsset>("tables/l10n/en/l10n_table").text.Replace("\"Quit the game?\"", "\"Quit the game? (updated)\""));
            // This is set before the restart, so the new start sees the folder.
            Environment.SetEnvironmentVariable("PELTETO_UPDATE_BUNDLES", folder);
            try
            {
                restart();
                // The expected size is the file's length, formatted as the title formats sizes.
                string size = Gui.getSizeString(new FileInfo(bundle).Length);
                string screen = touch();
                // The question names one file and its size.
                Assert.Contains("messageLabel: " + string.Format(L10n.getText("txt_msg_assetupdate_updatefile"), 1, size), screen);

                // Yes: the bar and the message follow the download (read as the updater reports, after the title).
                var progress = new List<string>();
                // On each report, the handler collects every label named message or progressLabel.
                // This is needed because the screen that touch returns comes after the download,
                // when those labels are hidden again.
                AssetUpdater.OneUpdating shown = info =>
                {
                    foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
                        if (label.name == "message" || label.name == "progressLabel") progress.Add(label.text);
                };
                AssetUpdater.instance.onOneUpdating += shown;
                // The same handler is wrapped as a OneUpdated, so the finished state is collected
                // too.
                AssetUpdater.instance.onOneUpdated += new AssetUpdater.OneUpdated(shown);
                touch("gevYes");
                // With a single file, the downloaded part equals the whole, so the label reads
                // size / size.
                Assert.Contains(string.Format(L10n.getText("txt_ui_assetupdate_updating"), size + " / " + size), progress);
                Assert.Contains("100%", progress);
                Assert.Contains("[login]", touch());

                // Choosing English again reloads the English texts, which are now the updated
                // table.
                Assert.Contains("messageLabel: Quit the game? (updated)", touch("input langPopupList en", "gevLanguageChanged", "TitleSceneController.quit"));

                // The next start finds it current: no question, the bundle's texts.
                restart();
                // At the next start no question is asked, because the installed bundle counts as
                // current.
                screen = touch();
                Assert.DoesNotContain("messageLabel:", screen);
                Assert.Contains("[login]", screen);
                Assert.Contains("messageLabel: Quit the game? (updated)", touch("TitleSceneController.quit"));
            }
            finally
            {
                // The variable is cleared and the updater destroyed, then the installed folder (if
                // it was created) and the server folder are removed.
                Environment.SetEnvironmentVariable("PELTETO_UPDATE_BUNDLES", null);
                AssetUpdater.destroy();
                if (Directory.Exists(installed)) Directory.Delete(installed, true);
                Directory.Delete(folder, true);
            }
        }
    }
}
