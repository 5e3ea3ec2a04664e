using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIGameInfo : MonoBehaviour
    {
        public GameObject    candyPopup;
        public UILabel       titleText;
        public UILabel       cashText;
        public UILabel       goldText;
        public UILabel       subCashText;
        public UILabel       candyAmount;
        public UILabel       fatigueText;
        public UIProgressBar subCashProgressBar;
    }
}
