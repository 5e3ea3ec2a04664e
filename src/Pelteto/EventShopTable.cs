using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Event shop goods keyed by code and grouped by their event shop group.
	/// </summary>
	[Skip]
	public class EventShopTable : DataTableByDataCode<EventShopTable, EventShopTemplate>
	{
		Dictionary<DataCode.Value, List<EventShopTemplate>> _groups = new Dictionary<DataCode.Value, List<EventShopTemplate>>(new DataCodeComparer());

		public EventShopTable(Schemas.event_shop_table table) : base(table.event_shop_template.Length)
		{
			for (int i = 0; i < table.event_shop_template.Length; ++i)
			{
				Schemas.event_shop_t entry = table.event_shop_template[i];
				EventShopTemplate template = new EventShopTemplate(entry);
				add(entry.event_shopitem_code, template);

				List<EventShopTemplate> list = null;
				if (!_groups.TryGetValue(template.shopGroupCode, out list))
				{
					list = new List<EventShopTemplate>();
					_groups.Add(template.shopGroupCode, list);
				}
				list.Add(template);
			}
		}

		/// <summary>
		/// The group's own list, or a new empty one when the group has no goods.
		/// </summary>
		public List<EventShopTemplate> getEventGroupTemplate(DataCode.Value groupCode)
		{
			List<EventShopTemplate> list = null;
			if (!_groups.TryGetValue(groupCode, out list))
			{
				return new List<EventShopTemplate>();
			}
			return list;
		}
	}
}
