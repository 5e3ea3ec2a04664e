/*
 * Builds the prefix lookup from the schema rows, keyed by prefix code, one template per row.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class PrefixTable : DataTableByDataCode<PrefixTable, PrefixTemplate>
	{
		public PrefixTable(Schemas.prefix_table table) : base(table.prefix_template.Length)
		{
			for (int i = 0; i < table.prefix_template.Length; ++i)
			{
				Schemas.prefix_t entry = table.prefix_template[i];
				add(entry.prefix_code, new PrefixTemplate(entry));
			}
		}
	}
}
