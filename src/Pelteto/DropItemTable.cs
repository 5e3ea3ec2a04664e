/*
 * Builds drop item templates keyed by drop item code, with no further processing.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class DropItemTable : DataTableByDataCode<DropItemTable, DropItemTemplate>
	{
	public DropItemTable(Schemas.drop_item_table table) : base(table.drop_item_template.Length)
		{
		for (int i = 0, imax = table.drop_item_template.Length; i < imax; i++)
			{
			Schemas.drop_item_t entry = table.drop_item_template[i];
			    add(entry.drop_item_code, new DropItemTemplate(entry));
			}
		}
	}
}
