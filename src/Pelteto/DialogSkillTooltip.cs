/*
 * Fills a skill tooltip panel from skill data. show builds a player skill raised by bonus points
 * and hands it to display, while displaySupporterSkill fills the same labels straight from a skill
 * group template. Both write the icon, name, category and stat labels through guiLinker, using
 * dashes for passive skills. They then pass the description to insertLabels as one joined string
 * and reset the scroll view.
 */
using UnityEngine;

namespace Pelteto {
	//-------------------------------------------------------------------------
	public class DialogSkillTooltip : MonoBehaviour {

		/// <summary>
		/// Most of its members are used without null checks; only gridRoot, and scrollRoot outside
		/// display, are checked.
		/// </summary>
		public SkillTooltipObject guiLinker;

		/// <summary>
		/// Holds the last skill built by show, including bonus points; it is null until show runs.
		/// </summary>
		Skill _playerSkill = null;
		public Skill playerSkill {
            get {
                return _playerSkill;
            }
        }

		Skill _supporterSkill = null;
		public Skill supporterSkill{
            get {
                return _supporterSkill;
            }
        }

		void OnEnable () {
			if(null != guiLinker.scrollRoot)	guiLinker.scrollRoot.ResetPosition();
		}

		public void show (SkillCategory.Value categoryType, Skill skill, int upPoint, int entityLevel) {

			// The level is the base level plus upPoint, cast to byte. For level 3 and upPoint 2
			// the tooltip reads Lv5.
			_playerSkill = new Skill (categoryType, skill.groupDataCode, (byte)(skill.level + upPoint));
			// Only a valid skill activates the tooltip, but _playerSkill is replaced either way.
			if (_playerSkill != null && _playerSkill.isValid ()) {
                gameObject.SetActive(true);
				display (_playerSkill, skill.level, upPoint, entityLevel);
			}	
		}

		/// <summary>
		/// Expects skill to already carry the raised level. The description uses skillLevel +
		/// UpPoint and is tinted with Colors.itemUpper when UpPoint is positive. Unlike
		/// displaySupporterSkill, this does not set the level label.
		/// </summary>
		public void display(Skill skill, int skillLevel, int UpPoint, int entityLevel) {
			KeyValue iconInfo = skill.skillGroupTemplate.getSkillIconInfo ();
			Gui.setSprite (guiLinker.icon, iconInfo);
			guiLinker.name.text = string.Format("Lv{0} {1}",skill.level, L10n.getDataCodeName(skill.groupDataCode));
			guiLinker.execution.text = ContentHelper.Skill.getCategoryName(skill.category);
			if (skill.category == SkillCategory.Value.Passive) {
				guiLinker.type.text = "-";
				guiLinker.effectiveRange.text = "-";
				guiLinker.coolTime.text = "-";
				guiLinker.consumptionCP.text = "-";
				guiLinker.earnCP.text = "-";
			} else {
				guiLinker.type.text = ContentHelper.Skill.getRoleTypeName(skill.skillTemplate.skillRoleType);
				guiLinker.effectiveRange.text = skill.skillTemplate.entry.effective_distance.ToString();
				guiLinker.coolTime.text = skill.skillTemplate.entry.cooldown_time.ToString();
				guiLinker.consumptionCP.text = skill.skillTemplate.entry.cp_use.ToString();
				guiLinker.earnCP.text = skill.skillTemplate.entry.cp_get.ToString();
			}
			string desc = L10n.parseSubDescText(skill.groupDataCode, skillLevel + UpPoint, UpPoint > 0 ? Colors.itemUpper : Colors.normalColor, entityLevel, 4);
			// Splitting and rejoining leaves a single element, so all text goes to the first
			// description label and insertLabels hides the rest. For "A\nB" the element is "A\nB";
			// for an empty split it stays null.
			string[] divideStr = ContentHelper.Etc.divideString (desc, "\n");
			string[] redivideStr = new string[1];
			for (int i = 0, max = divideStr.Length; i < max; ++i) {
				redivideStr [0] += divideStr [i];
				if (i < max - 1)
					redivideStr [0] += "\n";
			}
			insertLabels (guiLinker.descriptions, redivideStr);
			// Scrolls back to the top for the new text, then repositions the grid to fit the
			// changed labels.
			guiLinker.scrollRoot.ResetPosition();

			if (null != guiLinker.gridRoot)	guiLinker.gridRoot.Reposition();
		}

		/// <summary>
		/// Uses skillLevel, which defaults to 1, with no upgrade tint; a null template leaves the
		/// tooltip unchanged.
		/// </summary>
		public void displaySupporterSkill(SkillCategory.Value categoryType, SkillGroupTemplate skillGroupTemplate, int supporterLevel, int skillLevel = 1) {
			if (skillGroupTemplate == null)
				return;

            _supporterSkill = new Skill(categoryType, skillGroupTemplate.skillGroupCode, (byte)skillLevel);

            gameObject.SetActive(true);
			KeyValue iconInfo = skillGroupTemplate.getSkillIconInfo();
			Gui.setSprite(guiLinker.icon, iconInfo);
			guiLinker.name.text = L10n.getDataCodeName(skillGroupTemplate.skillGroupCode);
            guiLinker.execution.text = ContentHelper.Skill.getCategoryName(categoryType);
            if (categoryType != SkillCategory.Value.Passive)
            {
                // Stats for active skills come from the table entry for this group and level.
                SkillTemplate skillTemplate = SkillTable.instance.getTemplate(SkillCode.make(skillGroupTemplate.skillGroupCode, skillLevel));
                guiLinker.level.text = skillTemplate.skillLevel.ToString();
                guiLinker.type.text = ContentHelper.Skill.getRoleTypeName(skillTemplate.skillRoleType);
                guiLinker.effectiveRange.text = skillTemplate.entry.effective_distance.ToString();
                guiLinker.coolTime.text = skillTemplate.entry.cooldown_time.ToString();
                guiLinker.consumptionCP.text = skillTemplate.entry.cp_use.ToString();
                guiLinker.earnCP.text = skillTemplate.entry.cp_get.ToString();
            }
            else
            {
                guiLinker.level.text = "-";
                guiLinker.type.text = "-";
                guiLinker.effectiveRange.text = "-";
                guiLinker.coolTime.text = "-";
                guiLinker.consumptionCP.text = "-";
                guiLinker.earnCP.text = "-";
            }
			string desc = L10n.parseSubDescText(skillGroupTemplate.skillGroupCode, skillLevel, Colors.normalColor, supporterLevel, 4);
			string[] divideStr = ContentHelper.Etc.divideString(desc, "\n");
			string[] redivideStr = new string[1];
			for (int i = 0, max = divideStr.Length; i < max; ++i)
			{
				redivideStr[0] += divideStr[i];
				if (i < max - 1) 
					redivideStr[0] += "\n";
			}
            insertLabels(guiLinker.descriptions, redivideStr);
			if (null != guiLinker.scrollRoot)	guiLinker.scrollRoot.ResetPosition();
		}

		/// <summary>
		/// Fills labels in order and deactivates every label past the end of strArray; strings
		/// beyond the label count are ignored.
		/// </summary>
		void insertLabels(UILabel[] targetLabels, string[] strArray) {
            if (strArray != null) {
                for (int i = 0; i < targetLabels.Length; ++i) {
                    if (strArray.Length <= i) {
                        targetLabels[i].gameObject.SetActive(false);
                    }else{
                        targetLabels[i].gameObject.SetActive(true);
                        targetLabels[i].text = strArray[i];
                    }
                }
            }else {
                for(int i = 0; i < targetLabels.Length; ++i)
                {
                    targetLabels[i].gameObject.SetActive(true);
                    targetLabels[i].text = strArray[i];
                }
            }
		}

		public void close() {
			gameObject.SetActive (false);
		}
	}
}
