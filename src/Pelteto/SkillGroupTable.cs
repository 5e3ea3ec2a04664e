/*
 * Builds the skill group lookup from the loaded schema table, keying one template per row by
 * skill_group_code, with capacity set to the row count.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class SkillGroupTable : DataTableByDataCode<SkillGroupTable, SkillGroupTemplate>
	{
		public SkillGroupTable(Schemas.skill_group_table table) : base(table.skill_group_template.Length)
		{
			for (int i = 0; i < table.skill_group_template.Length; ++i)
			{
				Schemas.skill_group_t entry = table.skill_group_template[i];
				add(entry.skill_group_code, new SkillGroupTemplate(entry));
			}
		}
	}
}
