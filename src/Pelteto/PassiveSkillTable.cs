using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Passive skills keyed by skill code (group and level).
	/// </summary>
	[Skip]
	public class PassiveSkillTable : DataTableByDataCode<PassiveSkillTable, PassiveSkillTemplate>
	{
		public PassiveSkillTable(Schemas.passive_skill_table table) : base(table.passive_skill_template.Length)
		{
			for (int i = 0; i < table.passive_skill_template.Length; ++i)
			{
				Schemas.passive_skill_t entry = table.passive_skill_template[i];
				add(entry.skill_code, new PassiveSkillTemplate(entry));
			}
		}
	}
}
