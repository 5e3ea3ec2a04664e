/*
 * Describes one skill by category, group code and level, and resolves the matching templates from
 * the data tables. The constructor loads the group template and then the per-level template.
 * setSkillTemplate stores the per-level template as a skill template for combo, active, transform
 * and transform-active skills, and as a passive template for passives. upgradeTo repeats that
 * lookup at a new level. Levels above 20 count as upgrades past the base range.
 */
using System;

namespace Pelteto {
    /// <summary>
    /// 스킬에 대한 정보입니다.
    /// 게임 상에 정의 되어 있는 카테고리대로 콤보, 액티브, 패시브, 변신액티브, 변신으로 분류됩니다.
    /// 스킬별로 아이콘, 이펙트, 클리키티비 와 같은 리소스 파일은 다를 수 있고,
    /// 이 리소스 파일은 우선적으로 스킬 카테고리와 관계되어 있습니다.
    /// 아이콘 리소스는 액티브 스킬그룹, 패시브 스킬 그룹에 대해서만 레벨별로 존재합니다.
    /// </summary>
    [Serializable]
    public class Skill {
        public const int CountACTIVE = 6;
        public const int CountPASSIVE = 16;

        public SkillCategory.Value category;
        public int groupCode;
        public int level;

        public Skill(SkillCategory.Value category, DataCode.Value groupCode, int level) {
            this.category = category;
            this.groupCode = (int)groupCode;
            this.level = level;
            skillGroupTemplate = BaseDataTable<SkillGroupTable, SkillGroupTemplate, DataCode.Value>.instance.getTemplate(groupDataCode);
            // A level of zero or below looks up the level-1 template, while the level field keeps
            // the given value; level 0, for example, builds its code with level 1.
            DataCode.Value skillCode = (DataCode.Value)SkillCode.make(groupDataCode, ((level > 0) ? level : 1));
            setSkillTemplate(skillCode);
        }

        public DataCode.Value groupDataCode {
            get { return (DataCode.Value)groupCode; }
        }

        public DataCode.Value skillCode {
            // Reads from skillTemplate, which setSkillTemplate fills only for non-passive
            // categories.
            get { return skillTemplate.skillCode; }
        }

        public SkillGroupTemplate skillGroupTemplate {
            get;
            private set;
        }

        public SkillTemplate skillTemplate {
            get; private set;
        }

        public PassiveSkillTemplate passiveSkillTemplate {
            get; private set;
        }

        public bool isCombo {
            get { return category == SkillCategory.Value.Combo; }
        }

        public bool isActive {
            get { return category == SkillCategory.Value.Active; }
        }

        public bool isPassvie {
            get { return category == SkillCategory.Value.Passive; }
        }

        public bool isTransformActive {
            get { return category == SkillCategory.Value.TransformActive; }
        }

        public bool isTransform {
            get { return category == SkillCategory.Value.Transform; }
        }

        /// <summary>
        /// Unlike the constructor, this applies no level floor before the lookup.
        /// </summary>
        public void upgradeTo(int level) {
            this.level = level;
            DataCode.Value skillCode = (DataCode.Value)SkillCode.make(groupDataCode, level);
            setSkillTemplate(skillCode);
        }

        /// <summary>
        /// A passive skill is valid at level 0, while every other category needs level 1 or more;
        /// all skills also need a valid category and group code.
        /// </summary>
        public bool isValid() {
            if (false == SkillCategory.isValid(category)) {
                return false;
            }

            if (false == DataCode.isValid(groupDataCode)) {
                return false;
            }

            if (false == isPassvie && level <= 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 초월 강화 가능 여부
        /// </summary>
        /// <returns></returns>
        public bool isUpgraded() {
            // Example: level 23 is upgraded and getUpgradeLevel returns 3, while level 20 is not
            // and returns 0.
            return level > 20;
        }

        public int getUpgradeLevel() {
            if (isUpgraded()) {
                return level - 20;
            }
            return 0;
        }

        /// <summary>
        /// Only the template for the skill's category is replaced; the other template property
        /// keeps whatever it already held.
        /// </summary>
        private void setSkillTemplate(DataCode.Value skillCode) {
            if (isActive || isTransform || isTransformActive || isCombo) {
                skillTemplate = BaseDataTable<SkillTable, SkillTemplate, DataCode.Value>.instance.getTemplate(skillCode);
            } else if (isPassvie) {
                passiveSkillTemplate = BaseDataTable<PassiveSkillTable, PassiveSkillTemplate, DataCode.Value>.instance.getTemplate(skillCode);
            }
        }
    }
}
