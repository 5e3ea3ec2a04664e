using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the main supporter dialog.
    /// </summary>
    public class SupporterMain : MonoBehaviour
    {
        public UIProgressBar exp;
        public UILabel expValue;
        public UILabel battlePower;
        public UISprite roleSprite;
        public UILabel roleLabel;
        public UISprite elementSprite;
        public UILabel elementLabel;
    }
}
