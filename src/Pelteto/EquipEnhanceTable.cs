using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Enhancement costs keyed by index, the enchant step of an item.
	/// </summary>
	[Skip]
	public class EquipEnhanceTable : DataTableByDataCode<EquipEnhanceTable, EquipEnhanceTemplate>
	{
		public EquipEnhanceTable(Schemas.equip_enhance_table table) : base(table.equip_enhance_template.Length)
		{
			for (int i = 0; i < table.equip_enhance_template.Length; ++i)
			{
				Schemas.equip_enhance_t entry = table.equip_enhance_template[i];
				add(entry.index, new EquipEnhanceTemplate(entry));
			}
		}
	}
}
