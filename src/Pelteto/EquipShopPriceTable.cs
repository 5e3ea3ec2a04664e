using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Prices keyed by item level; a repeated level throws.
	/// </summary>
	[Skip]
	public class EquipShopPriceTable : DataTableByDataCode<EquipShopPriceTable, EquipShopPriceTemplate>
	{
		public EquipShopPriceTable(Schemas.equipshop_price_table table) : base(table.equipshop_price_template.Length)
		{
			for (int i = 0; i < table.equipshop_price_template.Length; ++i)
			{
				Schemas.equipshop_price_t entry = table.equipshop_price_template[i];
				add(entry.level, new EquipShopPriceTemplate(entry));
			}
		}

		/// <summary>
		/// Returns null when the level has no row.
		/// </summary>
		public EquipShopPriceTemplate getTemplateByLevel(int level)
		{
			return getTemplate((DataCode.Value)level);
		}
	}
}
