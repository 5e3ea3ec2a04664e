using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIAttandanceAndPvPRewardItem : MonoBehaviour
    {
        public UISprite icon;
        public UISprite grade;
        public UILabel  count;
        public UILabel  message;
    }
}
