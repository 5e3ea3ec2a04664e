using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Total war bot teams; the rows are kept as read, keyed by code.
	/// </summary>
	[Skip]
	public class TotalWarBotGroupTable : DataTableByDataCode<TotalWarBotGroupTable, Schemas.totalwar_bot_group_t>
	{
		public TotalWarBotGroupTable(Schemas.totalwar_bot_group_table table) : base(table.totalwar_bot_group_template.Length)
		{
			for (int i = 0; i < table.totalwar_bot_group_template.Length; ++i)
			{
				Schemas.totalwar_bot_group_t entry = table.totalwar_bot_group_template[i];
				add(entry.totalwar_bot_group_code, entry);
			}
		}

		/// <summary>
		/// Group index of the first team of the difficulty, 0 when none has it.
		/// </summary>
		public uint getGroupIndexByDiffuculty(byte difficulty)
		{
			foreach (Schemas.totalwar_bot_group_t entry in _map.Values)
			{
				if (entry.bot_group_difficulty == difficulty)
				{
					return entry.bot_group_index;
				}
			}
			return 0;
		}
	}
}
