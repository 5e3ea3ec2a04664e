/*
 * Builds the fish table, adding one template per schema row keyed by its fish code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class FishTable : DataTableByDataCode<FishTable, FishTemplate>
	{
		public FishTable(Schemas.fish_table table) : base(table.fish_template.Length)
		{
			for (int i = 0; i < table.fish_template.Length; ++i)
			{
				Schemas.fish_t entry = table.fish_template[i];
				add(entry.fish_code, new FishTemplate(entry));
			}
		}
	}
}
