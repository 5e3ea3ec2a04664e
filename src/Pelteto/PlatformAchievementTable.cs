/*
 * Builds the platform achievement lookup from the schema rows, keyed by each row's code. Every
 * template is made up front, so later reads only look entries up.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class PlatformAchievementTable : DataTableByDataCode<PlatformAchievementTable, PlatformAchievementTemplate>
	{
		public PlatformAchievementTable(Schemas.platform_achievement_table table) : base(table.platform_achievement_template.Length)
		{
			for (int i = 0; i < table.platform_achievement_template.Length; ++i)
			{
				Schemas.platform_achievement_t entry = table.platform_achievement_template[i];
				add(entry.code, new PlatformAchievementTemplate(entry));
			}
		}
	}
}
