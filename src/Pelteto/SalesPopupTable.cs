/*
 * Builds the sales popup table from its schema rows, adding one SalesPopupTemplate per row in row
 * order.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Keyed by shop item code.
	/// </summary>
	[Skip]
	public class SalesPopupTable : DataTableByDataCode<SalesPopupTable, SalesPopupTemplate>
	{
		/// <summary>
		/// The row count sets the table's initial capacity.
		/// </summary>
		public SalesPopupTable(Schemas.sales_popup_table table) : base(table.sales_popup_template.Length)
		{
			for (int i = 0; i < table.sales_popup_template.Length; ++i)
			{
				Schemas.sales_popup_t entry = table.sales_popup_template[i];
				add(entry.shop_item_code, new SalesPopupTemplate(entry));
			}
		}
	}
}
