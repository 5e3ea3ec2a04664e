/*
 * Builds the asset lookup from the loaded schema table, one template per row keyed by its asset
 * name string rather than by a data code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Pooled assets keyed by asset name.
	/// </summary>
	[Skip]
	public class AssetTable : DataTableByString<AssetTable, AssetTemplate>
	{
		public AssetTable(Schemas.asset_table table) : base(table.asset_template.Length)
		{
			for (int i = 0; i < table.asset_template.Length; ++i)
			{
				Schemas.asset_t entry = table.asset_template[i];
				add(entry.asset_name, new AssetTemplate(entry));
			}
		}
	}
}
