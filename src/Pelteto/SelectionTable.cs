using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Selection choices keyed by code and grouped by the box's group index.
	/// </summary>
	[Skip]
	public class SelectionTable : DataTableByDataCode<SelectionTable, SelectionTemplate>
	{
		Dictionary<int, List<SelectionTemplate>> _groups = new Dictionary<int, List<SelectionTemplate>>();

		public SelectionTable(Schemas.selection_table table) : base(table.selection_template.Length)
		{
			for (int i = 0; i < table.selection_template.Length; ++i)
			{
				Schemas.selection_t entry = table.selection_template[i];
				SelectionTemplate template = new SelectionTemplate(entry);
				add(entry.selection_code, template);

				List<SelectionTemplate> list = null;
				if (!_groups.TryGetValue(template.groupIndex, out list))
				{
					list = new List<SelectionTemplate>();
					_groups.Add(template.groupIndex, list);
				}
				list.Add(template);
			}
		}

		/// <summary>
		/// The group's choices in table order, or null for an unknown group.
		/// </summary>
		public List<SelectionTemplate> getGroup(int groupIndex)
		{
			List<SelectionTemplate> list = null;
			_groups.TryGetValue(groupIndex, out list);
			return list;
		}
	}
}
