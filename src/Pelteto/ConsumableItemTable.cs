/*
 * Builds consumable item templates keyed by item code. Each template resolves its effects in its
 * own constructor through BuffTable.instance and EffectScriptTable.instance, so those tables must
 * be loaded first.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class ConsumableItemTable : DataTableByDataCode<ConsumableItemTable, ConsumableItemTemplate>
	{
	public ConsumableItemTable(Schemas.consumable_item_table table) : base(table.consumable_item_template.Length)
		{
		for (int i = 0, imax = table.consumable_item_template.Length; i < imax; i++)
			{
			Schemas.consumable_item_t entry = table.consumable_item_template[i];
			    add(entry.consumable_item_code, new ConsumableItemTemplate(entry));
			}
		}
	}
}
