/*
 * Fills a mana shard tooltip. Awake sets the title and the weapon, armor and accessory labels
 * once. update must be called whenever the counts should refresh: it reads the active account's
 * inventory for the three shard item codes and writes each amount as an integer string.
 */
namespace Pelteto {
	using UnityEngine;
    using Protocol;


    public class DialogShopTooltipManashard : MonoBehaviour
    {
        [SerializeField]
        GUIShopTooltipManashard guiLinker;

        void Awake()
        {
			guiLinker.menuTitle.text = L10n.getText("txt_ui_manashard");
			guiLinker.weaponManaShardLabel.text = L10n.getText("txt_ui_manashard_weapon");
			guiLinker.armorManaShardLabel.text = L10n.getText("txt_ui_manashard_armor");
			guiLinker.accessoryManaShardLabel.text = L10n.getText("txt_ui_manashard_accessory");
        }

        public void update()
        {
            Inventory inventory = Account.instance.inventory;

            guiLinker.weaponManaShardAmount.text = L10n.toIntString(inventory.getConsumeItemAmount(PropertyTable.weaponShardCode));
            guiLinker.armorManaShardAmount.text = L10n.toIntString(inventory.getConsumeItemAmount(PropertyTable.armorShardCode));
            guiLinker.accessoryManaShardAmount.text = L10n.toIntString(inventory.getConsumeItemAmount(PropertyTable.accessoryShardCode));
        }
    }
}
