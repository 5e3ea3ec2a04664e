/*
 * Builds the battle-power lookup from the loaded schema table, one template per row keyed by the
 * row's index field rather than by a named code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class AvatarBattlepowerTable : DataTableByDataCode<AvatarBattlepowerTable, AvatarBattlepowerTemplate>
	{
		public AvatarBattlepowerTable(Schemas.avatar_battlepower_table table) : base(table.avatar_battlepower_template.Length)
		{
			for (int i = 0; i < table.avatar_battlepower_template.Length; ++i)
			{
				Schemas.avatar_battlepower_t entry = table.avatar_battlepower_template[i];
				add(entry.index, new AvatarBattlepowerTemplate(entry));
			}
		}
	}
}
