using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIExpPotionItem : MonoBehaviour
    {
        /// <summary>The name label; it hides Object.name.</summary>
        public new UILabel name;
        public UISprite image;
        public UISprite grade;
        public UILabel  quantity;
        public UILabel  description;
        public UILabel  count;
    }
}
