/*
 * Builds the equipment option table, adding one template per schema row keyed by its equip option
 * code, with capacity set to the row count.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class EquipOptionTable : DataTableByDataCode<EquipOptionTable, EquipOptionTemplate>
	{
		public EquipOptionTable(Schemas.equip_option_table table) : base(table.equip_option_template.Length)
		{
			for (int i = 0; i < table.equip_option_template.Length; ++i)
			{
				Schemas.equip_option_t entry = table.equip_option_template[i];
				add(entry.equip_option_code, new EquipOptionTemplate(entry));
			}
		}
	}
}
