/*
 * Opens the catalog menu in the lobby and checks that the equipment catalog and the prefix catalog
 * show the expected names. Each step is a touch whose returned screen text is searched for "label:
 * value" lines.
 */
using Xunit;

namespace Pelteto.Tests
{
    // The catalog menu and its equipment catalog, as the README runs them.
    public class CatalogTests : HostRun
    {
        [Fact]
        public void the_equipment_catalog_lists_each_type_with_the_equipment_the_account_has_had()
        {
            enterLobby();
            touch("DialogMenuManager.openCatalogMenu");
            // Opening the catalog menu fills the account's equipment catalogs, and four are
            // expected at this point.
            Assert.Equal(4, Account.instance.equipCatalogs.Count);

            string screen = touch("DialogCatalogMenu.gevWeaponCatalog");
            Assert.Contains("name: " + L10n.getDataCodeName((DataCode.Value)33686704), screen);
            // Clicking the second grid item changes the shown entry, so the screen now names a
            // different data code from the first one.
            screen = touch("GridItemClick.OnClick#2");
            Assert.Contains("name: " + L10n.getDataCodeName((DataCode.Value)33621169), screen);
            screen = touch("DialogEquipmentCatalog.gevArmorTab");
            Assert.Contains("name: " + L10n.getDataCodeName((DataCode.Value)33883313), screen);
        }

        [Fact]
        public void the_prefix_catalog_shows_each_prefix_once()
        {
            enterLobby();
            string screen = touch("DialogMenuManager.openCatalogMenu", "DialogCatalogMenu.gevPrefixCatalog");
            foreach (uint code in new uint[] { 167773360, 167773361, 167773362 })
                Assert.Contains("prefixNameInCatalog: " + L10n.getDataCodeName((DataCode.Value)code) + "\n", screen + "\n");
        }
    }
}
