/*
 * Builds the player lookup from the schema rows, keyed by player code, one template per row.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class PlayerTable : DataTableByDataCode<PlayerTable, PlayerTemplate>
	{
		public PlayerTable(Schemas.player_table table) : base(table.player_template.Length)
		{
			for (int i = 0; i < table.player_template.Length; ++i)
			{
				Schemas.player_t entry = table.player_template[i];
				add(entry.player_code, new PlayerTemplate(entry));
			}
		}
	}
}
