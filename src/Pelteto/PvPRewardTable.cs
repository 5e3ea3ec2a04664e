/*
 * Loads the PvP reward rows into a table keyed by pvp_reward_code and adds a linear search by
 * grade and reward type.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class PvPRewardTable : DataTableByDataCode<PvPRewardTable, PvPRewardTemplate>
	{
		public PvPRewardTable(Schemas.pvp_reward_table table) : base(table.pvp_reward_template.Length)
		{
			for (int i = 0; i < table.pvp_reward_template.Length; ++i)
			{
				Schemas.pvp_reward_t entry = table.pvp_reward_template[i];
				add(entry.pvp_reward_code, new PvPRewardTemplate(entry));
			}
		}

		/// <summary>
		/// The first row of the league grade and reward type, or null.
		/// </summary>
		public PvPRewardTemplate getTemplateByGrade(int grade, int rewardType)
		{
			// This scans all of _map on every call, because rows are keyed by reward code and not
			// by grade.
			foreach (PvPRewardTemplate template in _map.Values)
			{
				if (template.grade == grade && template.rewardType == rewardType)
				{
					return template;
				}
			}
			return null;
		}
	}
}
