using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIDialogFishing : MonoBehaviour
    {
        public UIToggle        autoToggle;
        public UILabel         fishingCount;
        public UIProgressBar   progreesBarTimer;
        public GameObject      chanceObject;
        public GUIFishAmount[] fishAmount;
        public GameObject      flash;
        public GameObject      fishingNetButton;
        public GameObject      fishingNetList;
    }
}
