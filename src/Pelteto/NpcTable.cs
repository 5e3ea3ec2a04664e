using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// NPCs keyed by code and grouped by the group code inside it.
	/// </summary>
	[Skip]
	public class NpcTable : DataTableByDataCode<NpcTable, NpcTemplate>
	{
		Dictionary<int, List<NpcTemplate>> _groups = new Dictionary<int, List<NpcTemplate>>();

		public NpcTable(Schemas.npc_table table) : base(table.npc_template.Length)
		{
			for (int i = 0; i < table.npc_template.Length; ++i)
			{
				Schemas.npc_t entry = table.npc_template[i];
				NpcTemplate template = new NpcTemplate(entry);
				add(entry.npc_code, template);

				List<NpcTemplate> list = null;
				if (!_groups.TryGetValue(template.npcGroupCode, out list))
				{
					list = new List<NpcTemplate>();
					_groups.Add(template.npcGroupCode, list);
				}
				list.Add(template);
			}
		}

		/// <summary>
		/// Every grade stage of the group; an empty list for an unknown group.
		/// </summary>
		public List<NpcTemplate> getGroupTemplates(int groupCode)
		{
			List<NpcTemplate> list = null;
			if (!_groups.TryGetValue(groupCode, out list))
			{
				return new List<NpcTemplate>();
			}
			return list;
		}
	}
}
