/*
 * Enters the lobby and opens the costume menu. It then checks the menu's title and that the grid
 * lists one of the account's two costumes, with its empty label hidden.
 */
using Xunit;

namespace Pelteto.Tests
{
    // The costume screen (Dialog_Costume_New with DialogCostume), as the README runs it.
    public class CostumeTests : HostRun
    {
        [Fact]
        public void the_costume_screen_lists_the_costumes_of_the_avatars_job()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openCostumeMenu");
            Assert.Contains("titleText: " + L10n.getText("txt_ui_costume"), screen);
            Assert.Equal(2, Account.instance.costumeInventory.getCostumes().Length);
            DialogCostume dialog = MonoSingleton<DialogMenuManager>.instance.dialogCostume;
            // The grid shows one entry although the account holds two costumes, so it lists only
            // part of the inventory.
            Assert.Equal(1, dialog.guiLinker.gridCtrl.getItemCount());
            Assert.False(dialog.guiLinker.emptyLabel.activeSelf);
        }
    }
}
