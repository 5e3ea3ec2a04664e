/*
 * Builds the expedition table, adding one template per schema row keyed by its expedition code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class ExpeditionTable : DataTableByDataCode<ExpeditionTable, ExpeditionTemplate>
	{
		public ExpeditionTable(Schemas.expedition_table table) : base(table.expedition_template.Length)
		{
			for (int i = 0; i < table.expedition_template.Length; ++i)
			{
				Schemas.expedition_t entry = table.expedition_template[i];
				add(entry.expedition_code, new ExpeditionTemplate(entry));
			}
		}
	}
}
