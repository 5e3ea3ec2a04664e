using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUICurrentAvatar : MonoBehaviour
    {
        public UILabel         accountNick;
        public UILabel         avatarLevel;
        public UIProgressBar   expGauge;
        public UILabel         expPercent;
        public FacebookService.FacebookProfile avatarPortraitFB;
    }
}
