/*
 * Loads raid rows into both the code-keyed map and a list, so a raid can be looked up by code or
 * all raids walked in table order.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class RaidTable : DataTableByDataCode<RaidTable, RaidTemplate>
	{
		List<RaidTemplate> _all;

		public RaidTable(Schemas.raid_table table) : base(table.raid_template.Length)
		{
			_all = new List<RaidTemplate>(table.raid_template.Length);
			for (int i = 0; i < table.raid_template.Length; ++i)
			{
				Schemas.raid_t entry = table.raid_template[i];
				RaidTemplate template = new RaidTemplate(entry);
				add(entry.raid_code, template);
				_all.Add(template);
			}
		}

		/// <summary>
		/// Every raid in table order.
		/// </summary>
		public List<RaidTemplate> getAll()
		{
			// The internal list itself is returned, not a copy, so a caller's changes affect the
			// table.
			return _all;
		}
	}
}
