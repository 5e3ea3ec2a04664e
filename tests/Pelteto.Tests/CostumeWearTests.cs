using StandIns;
using Xunit;

namespace Pelteto.Tests
{
    // Costumes worn and taken off from the costume screen's tooltip, as the README runs it.
    public class CostumeWearTests : HostRun
    {
        [Fact]
        public void a_costume_touched_in_the_costume_screen_is_worn_kept_by_the_server_and_shown_on_the_avatar()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openCostumeMenu", "InventoryItemIcon.OnClick#1");
            Assert.Contains("equipText: " + L10n.getText("txt_ui_equip"), screen);

            touch("ItemTooltip.gevEquip");
            Assert.Equal(419750401u, (uint)Account.instance.activeAvatar.currentCostumeItem.itemCode);

            // Back in the lobby from character select: the server's avatar wears it and the square loads the costume's model.
            touch("gevChangePlayAvatar", "UICharacterSelect.gevStart");
            Assert.Equal(419750401u, (uint)Account.instance.activeAvatar.currentCostumeItem.itemCode);
            Assert.Single(MonoSingleton<SquareManager>.instance.localPlayer.costumeController.costumeEffects);

            screen = touch("DialogMenuManager.openCostumeMenu", "InventoryItemIcon.OnClick#1");
            Assert.Contains("equipText: " + L10n.getText("txt_ui_unequip"), screen);
            touch("ItemTooltip.gevEquip");
            Assert.Null(Account.instance.activeAvatar.currentCostumeItem);
        }

        // The screen lists only the avatar's job's costumes; the server refuses another job's costume and one not owned.
        [Theory]
        [InlineData(419750657u, 1271)]
        [InlineData(419750913u, 1270)]
        public void the_server_refuses_a_costume_of_another_job_or_not_owned(uint code, int index)
        {
            enterLobby();
            int error = 0;
            MonoSingleton<SessionManager>.instance.equipCostume(Account.instance.id, Account.instance.activeAvatar.id, (DataCode.Value)code, (r, value, retry) => error = r.errorCode);
            touch("screen");
            Assert.Equal((20 << 24) + index, error);
            Assert.Null(Account.instance.activeAvatar.currentCostumeItem);
        }
    }
}
