using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// One row per skill level, keyed by the level as text.
	/// </summary>
	[Skip]
	public class SupporterSkillTable : DataTableByString<SupporterSkillTable, SupporterSkillTemplate>
	{
		public SupporterSkillTable(Schemas.supporter_skill_table table) : base(table.supporter_skill_template.Length)
		{
			for (int i = 0; i < table.supporter_skill_template.Length; ++i)
			{
				Schemas.supporter_skill_t entry = table.supporter_skill_template[i];
				add(entry.level.ToString(), new SupporterSkillTemplate(entry));
			}
		}

		/// <summary>
		/// Essence of every level above fromLevel up to toLevel; levels without a row add nothing.
		/// </summary>
		static public int getRequestEssence(int fromLevel, int toLevel)
		{
			int essence = 0;
			for (int level = fromLevel + 1; level <= toLevel; ++level)
			{
				SupporterSkillTemplate template = instance.getTemplate(level.ToString());
				if (template != null)
				{
					essence += template.needEssence;
				}
			}
			return essence;
		}
	}
}
