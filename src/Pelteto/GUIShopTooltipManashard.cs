using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIShopTooltipManashard : MonoBehaviour
    {
        public UILabel menuTitle;
        public UILabel weaponManaShardLabel;
        public UILabel armorManaShardLabel;
        public UILabel accessoryManaShardLabel;
        public UILabel weaponManaShardAmount;
        public UILabel armorManaShardAmount;
        public UILabel accessoryManaShardAmount;
    }
}
