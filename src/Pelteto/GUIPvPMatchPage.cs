using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIPvPMatchPage : MonoBehaviour
    {
        public DialogMainSupporter[] dlgSupporters;
        public UILabel               priceAutoSkill;
        public UIToggle              autoSkillToggle;
        public GUIPvPMyInfo          guiMyInfo;
    }
}
