/*
 * Builds the equipment selection table keyed by selection code. It also collects the same
 * templates into lists by group id, in table order, for getGroupList.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class EquipSelectionTable : DataTableByDataCode<EquipSelectionTable, EquipSelectionTemplate>
	{
		/// <summary>
		/// Filled only in the constructor. getGroupList returns these stored lists themselves, so a
		/// caller that changes one changes the group.
		/// </summary>
		Dictionary<int, List<EquipSelectionTemplate>> _groups = new Dictionary<int, List<EquipSelectionTemplate>>();

		public EquipSelectionTable(Schemas.equip_selection_table table) : base(table.equip_selection_template.Length)
		{
			for (int i = 0; i < table.equip_selection_template.Length; ++i)
			{
				Schemas.equip_selection_t entry = table.equip_selection_template[i];
				EquipSelectionTemplate template = new EquipSelectionTemplate(entry);
				add(entry.equip_selection_code, template);

				List<EquipSelectionTemplate> list = null;
				// The first row of a group creates that group's list.
				if (!_groups.TryGetValue((int)entry.group_id, out list))
				{
					list = new List<EquipSelectionTemplate>();
					_groups.Add((int)entry.group_id, list);
				}
				list.Add(template);
			}
		}

		/// <summary>
		/// Rows of the group in table order; a new empty list when the group has none.
		/// </summary>
		public List<EquipSelectionTemplate> getGroupList(int group)
		{
			List<EquipSelectionTemplate> list = null;
			if (!_groups.TryGetValue(group, out list))
			{
				return new List<EquipSelectionTemplate>();
			}
			return list;
		}
	}
}
