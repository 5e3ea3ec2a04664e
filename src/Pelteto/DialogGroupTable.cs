/*
 * Indexes dialog group templates by event group code and also groups them under a group id derived
 * from each code. It lists and checks those ids.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class DialogGroupTable : DataTableByDataCode<DialogGroupTable, DialogGroupTemplate>
	{
		MultiSortedDictionary<int, DialogGroupTemplate> _dialogGroup = new MultiSortedDictionary<int,DialogGroupTemplate>();
		public	DialogGroupTable(Schemas.dialog_group_table table) : base(table.dialog_group_template.Length)
			{
			for (int i = 0, imax = table.dialog_group_template.Length; i < imax; i++)
				{
				Schemas.dialog_group_t entry = table.dialog_group_template[i];
				add(entry.event_group_code, new DialogGroupTemplate(entry));
				DataCode.Value index = (DataCode.Value)entry.event_group_code;
				// Codes that share a derived group id collect under one key.
				_dialogGroup.Add((int)DialogEventCode.getGroupId(index), _map[index]);
				}
			}
		public List<DialogGroupTemplate> getTemplateListByGroupId(int groupId)
			{
			return _dialogGroup[groupId];
            }
		/// <summary>
		/// Returns a new list each call, copying the keys in the order the multi-dictionary
		/// enumerates them.
		/// </summary>
		public List<int> getGroupIdList()
			{
			List<int> result = new List<int>();

			foreach (int groupId in _dialogGroup.keys)
				{
				result.Add(groupId);
				}
            return result;
            }
		public bool isInTable(int groupId)
		{
            return _dialogGroup.ContainsKey(groupId);
		}
		}
}
