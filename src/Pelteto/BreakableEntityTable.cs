/*
 * Loads breakable entity rows keyed by their code and adds a lookup by asset name.
 */
using UnityEngine;


namespace Pelteto
{
	public class BreakableEntityTable : DataTableByDataCode<BreakableEntityTable, BreakableEntityTemplate>
	{
		/// <summary>
		/// add uses Dictionary.Add, so a repeated breakable entity code throws during loading.
		/// </summary>
		public	BreakableEntityTable(Schemas.breakable_entity_table table) : base(table.breakable_entity_template.Length)
			{
				for (int i  = 0,  imax = table.breakable_entity_template.Length; i < imax; i ++)
					{
					Schemas.breakable_entity_t entry = table.breakable_entity_template[i];
					add(entry.breakable_entity_code, new BreakableEntityTemplate(entry));
					}
			}

		/// <summary>
		/// Scans every template and returns the first whose asset_name equals assetName in
		/// enumeration order, or null when none matches.
		/// </summary>
		public	BreakableEntityTemplate	getTemplateByAssetName(string assetName)
			{
			foreach (BreakableEntityTemplate template in templates)
				{
				if (template.entry.asset_name == assetName)
					{
					return template;
					}
				}

			return null;
			}

	}
}
