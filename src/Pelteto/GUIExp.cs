using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIExp : MonoBehaviour
    {
        public UILabel baseScore;
        public UILabel overkillBonus;
        public UILabel comboBonus;
        public UILabel etcBonus;
        public UILabel total;
        public UILabel gold;
    }
}
