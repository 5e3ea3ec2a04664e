/*
 * Builds the total war target lookup from its schema table. It sizes the base table to the row
 * count and adds one TotalWarTargetTemplate per row, keyed by totalwar_target_code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class TotalWarTargetTable : DataTableByDataCode<TotalWarTargetTable, TotalWarTargetTemplate>
	{
		public TotalWarTargetTable(Schemas.totalwar_target_table table) : base(table.totalwar_target_template.Length)
		{
			for (int i = 0; i < table.totalwar_target_template.Length; ++i)
			{
				Schemas.totalwar_target_t entry = table.totalwar_target_template[i];
				add(entry.totalwar_target_code, new TotalWarTargetTemplate(entry));
			}
		}
	}
}
