/*
 * Builds the skill step lookup, adding one SkillStepTemplate per schema row keyed by
 * skill_step_code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class SkillStepTable : DataTableByDataCode<SkillStepTable, SkillStepTemplate>
	{
		public SkillStepTable(Schemas.skill_step_table table) : base(table.skill_step_template.Length)
		{
			for (int i = 0; i < table.skill_step_template.Length; ++i)
			{
				Schemas.skill_step_t entry = table.skill_step_template[i];
				add(entry.skill_step_code, new SkillStepTemplate(entry));
			}
		}
	}
}
