/*
 * Builds the platform leaderboard lookup from the schema rows, keyed by each row's code. Every
 * template is made up front, so later reads only look entries up.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class PlatformLeaderboardTable : DataTableByDataCode<PlatformLeaderboardTable, PlatformLeaderboardTemplate>
	{
		public PlatformLeaderboardTable(Schemas.platform_leaderboard_table table) : base(table.platform_leaderboard_template.Length)
		{
			for (int i = 0; i < table.platform_leaderboard_template.Length; ++i)
			{
				Schemas.platform_leaderboard_t entry = table.platform_leaderboard_template[i];
				add(entry.code, new PlatformLeaderboardTemplate(entry));
			}
		}
	}
}
