/*
 * Shows one entry in the summonable NPC's skill grid. setSkill looks up a skill group by code and
 * fills the type label, icon and name. Pressing raises itemPressed with the stored template, but
 * only when a listener and a template both exist.
 */
using UnityEngine;

namespace Pelteto
{
    public class SummonableNpcSkillItem : MonoBehaviour
    {
        /// <summary>
        /// Picks which localized category text starts the type label.
        /// </summary>
        public enum SkillType
        {
            Combo = 0,
            Active = 1,
            Passive = 2,
        }

        public delegate void ItemPressedDelegate(SkillGroupTemplate template);
        /// <summary>
        /// Raised by gevItemPressed with the template from the last setSkill call.
        /// </summary>
        public event ItemPressedDelegate itemPressed = null;

        [System.Serializable]
        struct GUISummonableNpcSkillItem
        {
            public UILabel skillType;
            public UISprite skillSprite;
            public UIButton skillBtn;
            public UILabel skillName;
            public UILabel skillLevel;
        }
        [SerializeField]GUISummonableNpcSkillItem guiLinker;

        SkillGroupTemplate skillGroupTemplate;

        public void setSkill(DataCode.Value skillGroupCode, int index, SkillType skillType)
        {
            skillGroupTemplate = BaseDataTable<SkillGroupTable, SkillGroupTemplate, DataCode.Value>.instance.getTemplate(skillGroupCode);

            // When the lookup fails, the button is hidden and only the name is cleared; the type
            // label and icon keep their earlier values.
            guiLinker.skillBtn.gameObject.SetActive(null != skillGroupTemplate);
            if (null == skillGroupTemplate)
            {
                guiLinker.skillName.text = string.Empty;
                return;
            }

            switch (skillType)
            {
                case SkillType.Combo:
                    // Index 0 leaves the number out, so the text keeps a trailing space after the
                    // category. Index 2 gives the category text followed by " 2".
                    guiLinker.skillType.text = string.Format("{0} {1}", L10n.getText("txt_ui_combo_skill"), (index == 0) ? string.Empty : index.ToString()); break;
                case SkillType.Active:
                    guiLinker.skillType.text = string.Format("{0} {1}", L10n.getText("txt_ui_skill_active"), (index == 0) ? string.Empty : index.ToString()); break;
                case SkillType.Passive:
                    guiLinker.skillType.text = string.Format("{0} {1}", L10n.getText("txt_ui_skill_passive"), (index == 0) ? string.Empty : index.ToString()); break;
            }

            KeyValue keyValue = skillGroupTemplate.getSkillIconInfo();
            Gui.setSprite(guiLinker.skillSprite, keyValue);
            guiLinker.skillName.text = L10n.getDataCodeName(skillGroupTemplate.skillGroupCode);

            guiLinker.skillBtn.gameObject.SetActive(true);
            // The button and its collider are enabled only when the localized name is non-empty,
            // so an unnamed skill is shown but cannot be pressed.
            bool isNullOrEmpty = string.IsNullOrEmpty(guiLinker.skillName.text);
            guiLinker.skillBtn.enabled = !isNullOrEmpty;
            guiLinker.skillBtn.GetComponent<Collider>().enabled = !isNullOrEmpty;

            // The level label is always left blank.
            guiLinker.skillLevel.text = string.Empty;
        }

        /// <summary>
        /// NGUI callback. It returns quietly when no one has subscribed or when setSkill found no
        /// template.
        /// </summary>
        public void gevItemPressed()
        {
            if (null == itemPressed)
                return;

            if (null == skillGroupTemplate)
                return;

            itemPressed(skillGroupTemplate);
        }
    }
}
