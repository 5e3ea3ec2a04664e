/*
 * Builds the subcash reward lookup from its schema table. It sizes the base table to the row count
 * and adds one SubcashRewardTemplate per row, keyed by subcash_reward_code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class SubcashRewardTable : DataTableByDataCode<SubcashRewardTable, SubcashRewardTemplate>
	{
		public SubcashRewardTable(Schemas.subcash_reward_table table) : base(table.subcash_reward_template.Length)
		{
			for (int i = 0; i < table.subcash_reward_template.Length; ++i)
			{
				Schemas.subcash_reward_t entry = table.subcash_reward_template[i];
				add(entry.subcash_reward_code, new SubcashRewardTemplate(entry));
			}
		}
	}
}
