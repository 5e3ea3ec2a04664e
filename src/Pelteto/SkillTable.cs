using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Skills keyed by skill code (group and level).
	/// </summary>
	[Skip]
	public class SkillTable : DataTableByDataCode<SkillTable, SkillTemplate>
	{
		public SkillTable(Schemas.skill_table table) : base(table.skill_template.Length)
		{
			for (int i = 0; i < table.skill_template.Length; ++i)
			{
				Schemas.skill_t entry = table.skill_template[i];
				add(entry.skill_code, new SkillTemplate(entry));
			}
		}

		/// <summary>
		/// Supporter skills grow past the levels in the table: a missing level is added with the
		/// row of the highest lower level of the group. Returns null when the group has no lower
		/// level.
		/// </summary>
		public SkillTemplate updateSupporterTemplate(DataCode.Value skillGroupCode, int level)
		{
			DataCode.Value skillCode = SkillCode.make(skillGroupCode, level);
			SkillTemplate template = getTemplate(skillCode);
			if (template != null)
			{
				return template;
			}
			for (int lower = level - 1; lower > 0; --lower)
			{
				SkillTemplate lowerTemplate = getTemplate(SkillCode.make(skillGroupCode, lower));
				if (lowerTemplate != null)
				{
					template = new SkillTemplate(lowerTemplate.entry, skillCode);
					_map.Add(skillCode, template);
					return template;
				}
			}
			return null;
		}
	}
}
