using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Skill widgets of a supporter's evolution view: active, passive and combo skill.
    /// </summary>
    public class SupporterSkillUI : MonoBehaviour
    {
        public UISprite activeSkillSprite;
        public UILabel activeSkillName;
        public UILabel activeSkillLevel;
        public UIButton activeSkillBtn;
        public UISprite passiveSkillSprite;
        public UILabel passiveSkillName;
        public UIButton passiveSkillBtn;
        public UISprite comboSkillSprite;
        public UILabel comboSkillName;
    }
}
