using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIShopTooltipMileage : MonoBehaviour
    {
        public UILabel       mileageTitle;
        public UILabel       itemLabel;
        public UIProgressBar progressBar;
        public UILabel       progressRaio;
        public UISprite      mileageIcon;
        public UILabel       mileageInfo;
    }
}
