/*
 * Builds the total war shop lookup from its schema table. It sizes the base table to the row count
 * and adds one TotalwarShopTemplate per row, keyed by totalwar_shopitem_code.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class TotalwarShopTable : DataTableByDataCode<TotalwarShopTable, TotalwarShopTemplate>
	{
		public TotalwarShopTable(Schemas.totalwar_shop_table table) : base(table.totalwar_shop_template.Length)
		{
			for (int i = 0; i < table.totalwar_shop_template.Length; ++i)
			{
				Schemas.totalwar_shop_t entry = table.totalwar_shop_template[i];
				add(entry.totalwar_shopitem_code, new TotalwarShopTemplate(entry));
			}
		}
	}
}
