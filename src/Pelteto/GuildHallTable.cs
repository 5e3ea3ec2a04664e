/*
 * Loads guild hall templates into a code-keyed table and, while loading, also files each one into
 * a list per item type. Callers can then fetch every template of one item type, or the highest
 * level found among them.
 */
using Beebyte.Obfuscator;
using Schemas;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class GuildHallTable : DataTableByDataCode<GuildHallTable, GuildHallTemplate>
	{
		public GuildHallTable(guildhall_table table) : base(table.guildhall_template.Length)
		{
			for(int i = 0;i < table.guildhall_template.Length;++i)
			{
				guildhall_t entry = table.guildhall_template[i];
				GuildHallTemplate template = new GuildHallTemplate(entry);
				add(entry.guildhall_code, template);
				addToGroup(template);
			}
		}

		/// <summary>
		/// Built by a field initializer, which runs before the constructor body, so addToGroup
		/// always finds it ready.
		/// </summary>
		private Dictionary<GuildHallItemType, List<GuildHallTemplate>> groups = new Dictionary<GuildHallItemType, List<GuildHallTemplate>>(new GuildHallItemTypeComparer());

		/// <summary>
		/// Callers must pass a type that has at least one template, because a missing key makes the
		/// dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public List<GuildHallTemplate> getGroup(GuildHallItemType itemType)
		{
			return groups[itemType];
		}

		/// <summary>
		/// Returns 0 for a type with no templates; otherwise scans the list, so levels 1, 3, 2 give
		/// 3.
		/// </summary>
		public byte getMaxLevel(GuildHallItemType itemType)
		{
			List<GuildHallTemplate> group = null;
			if(!groups.TryGetValue(itemType, out group))
			{
				return 0;
			}

			byte maxLevel = 0;
			for(int i = 0, count = group.Count; i < count; ++i)
			{
				if(group[i].level > maxLevel)
				{
					maxLevel = group[i].level;
				}
			}
			return maxLevel;
		}

		private void addToGroup(GuildHallTemplate entry)
		{
			List<GuildHallTemplate> group = null;
			if(!groups.TryGetValue(entry.objectType, out group))
			{
				group = new List<GuildHallTemplate>();
				groups.Add(entry.objectType, group);
			}
			group.Add(entry);
		}
	}

	public class GuildHallItemTypeComparer : IEqualityComparer<GuildHallItemType> 
	{
		public virtual bool Equals(GuildHallItemType x, GuildHallItemType y)
		{
			return x == y;
		}

		public virtual int GetHashCode(GuildHallItemType obj)
		{
			return obj.GetHashCode();
		}
	}
}
