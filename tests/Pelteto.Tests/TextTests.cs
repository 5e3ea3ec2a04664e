using System.Text.RegularExpressions;
using Xunit;

namespace Pelteto.Tests
{
    // The screens' texts in each language the title lists: a status, the world map, a stage's info, a result and the
    // catalog show text from the l10n table, never a text key or a bare data code.
    public class TextTests : HostRun
    {
        // A text key, or a number of eight digits or more standing alone (a data code or an error code shown bare).
        static readonly Regex rawText = new Regex(@"txt_|msg_|(?<![\d.,:#])\d{8,}(?!\d)");

        static void assertOnlyText(string screen)
        {
            foreach (string line in screen.Split('\n'))
            {
                // "[name]" lines name the active objects, not a label's text.
                if (!line.StartsWith("["))
                    Assert.False(rawText.IsMatch(line), line);
            }
        }

        [Theory]
        [InlineData("en")]
        [InlineData("ko")]
        [InlineData("ja")]
        public void the_status_world_map_stage_info_result_and_catalog_show_text_of_the_language(string language)
        {
            touch("input langPopupList " + language, "gevLanguageChanged");
            Assert.Equal(language, Settings.currentLanguage);
            enterLobby();

            string screen = touch("DialogMenuManager.openSupporterInfo 67441665 InfoTab");
            Assert.Contains("mainWeapon: " + L10n.getText("txt_ui_equiptype_1"), screen);
            assertOnlyText(screen);

            screen = touch("DialogGameInfoUI.gevClose", "DialogMenuManager.openWorldMap Mission");
            Assert.Contains("nationName: " + L10n.getText("txt_ui_nation_dameld"), screen);
            assertOnlyText(screen);

            screen = touch("WorldMapStageButton.gevClicked");
            Assert.Contains("difficulty: " + L10n.getText("txt_ui_complexity_normal"), screen);
            assertOnlyText(screen);

            screen = touch("StageInfoController.gevGameStart", "wait 50", "GuiAnimationEventHandler.gavEvent");
            Assert.Contains("supporter1: " + L10n.getText("txt_ui_supporter") + " 1", screen);
            assertOnlyText(screen);

            screen = touch("ClearResultMenu.gevLobby", "DialogMenuManager.openCatalogMenu", "DialogCatalogMenu.gevWeaponCatalog");
            Assert.Contains(L10n.getDataCodeDesc((DataCode.Value)33686704), screen);
            assertOnlyText(screen);
        }
    }
}
