/*
 * Builds the raid rank reward table from the schema rows, keying each RaidRankRewardTemplate by
 * raid_rank_reward_code in row order.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class RaidRankRewardTable : DataTableByDataCode<RaidRankRewardTable, RaidRankRewardTemplate>
	{
		public RaidRankRewardTable(Schemas.raid_rank_reward_table table) : base(table.raid_rank_reward_template.Length)
		{
			for (int i = 0; i < table.raid_rank_reward_template.Length; ++i)
			{
				Schemas.raid_rank_reward_t entry = table.raid_rank_reward_template[i];
				add(entry.raid_rank_reward_code, new RaidRankRewardTemplate(entry));
			}
		}
	}
}
