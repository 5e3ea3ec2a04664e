/*
 * Maps skill categories and role types to localized display text through L10n keys, returning "-"
 * for values with no matching branch.
 */
namespace ContentHelper
{
	using UnityEngine;
	using Pelteto;

	public static class Skill
	{
		public static string getCategoryName(SkillCategory.Value category)
		{
			if (category == SkillCategory.Value.Active) {
				return L10n.getText("txt_ui_active_skill");
			} else if (category == SkillCategory.Value.Passive) {
				return L10n.getText("txt_ui_passive_skill");
			} else if (category == SkillCategory.Value.Transform) {
				return L10n.getText("txt_ui_transform_skill");
			} else if (category == SkillCategory.Value.TransformActive) {
				return L10n.getText("txt_ui_transform_active_skill");
			} else if (category == SkillCategory.Value.Combo) {
				return L10n.getText("txt_ui_combo_skill");
			} else if (category == SkillCategory.Value.Grab) {
				return L10n.getText("txt_ui_grab_skill");
			}
			
			return "-";
		}
		
		public static string getRoleTypeName(SkillRoleType.Value roleType)
		{
			// A raw role value of 0 is tested numerically and shows the all-roles text.
			if ((byte)roleType == 0) {
				return L10n.getText("txt_ui_skill_role_all");
			}
			else if (roleType == SkillRoleType.Value.Defender) {
				return L10n.getText("txt_ui_skill_role_defender");
			}
			else if (roleType == SkillRoleType.Value.Infighter) {
				return L10n.getText("txt_ui_skill_role_infighter");
			}
			else if (roleType == SkillRoleType.Value.Shooter) {
				return L10n.getText("txt_ui_skill_role_shooter");
			}
			else if (roleType == SkillRoleType.Value.Nuker) {
				return L10n.getText("txt_ui_skill_role_nuker");
			}
			else {
				// The remaining roles sit in a nested else but are checked the same way. Any value
				// none of them matches falls through to "-".
				if (roleType == SkillRoleType.Value.Healer) {
					return L10n.getText("txt_ui_skill_role_healer");
				}
				else if (roleType == SkillRoleType.Value.Buffer) {
					return L10n.getText("txt_ui_skill_role_buffer");
				}
				else if (roleType == SkillRoleType.Value.Debuffer) {
					return L10n.getText("txt_ui_skill_role_debuffer");
				}
				else if (roleType == SkillRoleType.Value.Summoner) {
					return L10n.getText("txt_ui_skill_role_summoner");
				}
			}
			
			return "-";
		}
	}
}
