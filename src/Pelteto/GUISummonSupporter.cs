using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUISummonSupporter : MonoBehaviour
    {
        public UISprite cardBack;
        public UILabel  activeSkillName;
        public UILabel  passiveSkillName;
        public UILabel  supporterCardAmount;
        public UISprite supporterCardRatio;
    }
}
