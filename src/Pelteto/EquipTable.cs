/*
 * Builds the equipment table, adding one template per schema row keyed by its equip code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class EquipTable : DataTableByDataCode<EquipTable, EquipTemplate>
	{
		public EquipTable(Schemas.equip_table table) : base(table.equip_template.Length)
		{
			for (int i = 0; i < table.equip_template.Length; ++i)
			{
				Schemas.equip_t entry = table.equip_template[i];
				add(entry.equip_code, new EquipTemplate(entry));
			}
		}
	}
}
