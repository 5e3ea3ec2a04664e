using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIChatMessageBalloon : MonoBehaviour
    {
        public UILabel   nickName;
        public UILabel   message;
        public UITexture leaderIcon;
        public UILabel   time;
        public UISprite  msgBg;
    }
}
