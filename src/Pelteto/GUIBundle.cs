using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIBundle : MonoBehaviour
    {
        public UIToggle[] gradeButtons;
        public UIToggle[] equipmentButtons;
        public UILabel    amountGoldLable;
        public UILabel    amountAccessoriesLable;
        public UILabel    amountDefenceLable;
        public UILabel    amountWeaponrLable;
    }
}
