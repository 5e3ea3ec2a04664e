using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the supporter list screen that SupporterController fills.
    /// </summary>
    public class SupporterGUIObejct : MonoBehaviour
    {
        public UILabel sortStandard;
        public UISprite sortArrow;
        public UILabel hasCardCount;
    }
}
