using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class ShopItemTable : DataTableByDataCode<ShopItemTable, ShopItemTemplate>
	{
		/// <summary>
		/// Values of the shop_item_t row fields.
		/// </summary>
		public static class Entry
		{
			public const PaymentMethod PAYMENT_METHOD_REAL = PaymentMethod.RealMoney;
		}

		public ShopItemTable(Schemas.shop_item_table table) : base(table.shop_item_template.Length)
		{
			for (int i = 0; i < table.shop_item_template.Length; ++i)
			{
				Schemas.shop_item_t entry = table.shop_item_template[i];
				add(entry.shop_item_code, new ShopItemTemplate(entry));
			}
		}

		/// <summary>
		/// A new list of the category's goods in table order.
		/// </summary>
		public List<ShopItemTemplate> getShopItemTemplateByCategory(ShopCategory category)
		{
			List<ShopItemTemplate> list = new List<ShopItemTemplate>();
			foreach (ShopItemTemplate template in _map.Values)
			{
				if (template.shopCategoty == category)
				{
					list.Add(template);
				}
			}
			return list;
		}

		/// <summary>
		/// The first goods sold under the store product id, or null.
		/// </summary>
		public ShopItemTemplate getShopItemTemplateByProductID(string productId)
		{
			foreach (ShopItemTemplate template in _map.Values)
			{
				if (template.productId == productId)
				{
					return template;
				}
			}
			return null;
		}
	}
}
