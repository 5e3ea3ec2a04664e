/*
 * Wraps one total war shop schema row in read-only properties. The item and target codes become
 * DataCode.Value, while slot, amount, price and sell count pass through as uint.
 */
namespace Pelteto
{
	/// <summary>
	/// Total war shop goods, shown in slot order.
	/// </summary>
	public class TotalwarShopTemplate : BaseDataTemplate<Schemas.totalwar_shop_t>
	{
		public TotalwarShopTemplate(Schemas.totalwar_shop_t entry) : base(entry)
		{
		}

		/// <summary>
		/// Reads the same field the shop table uses as the key for this template.
		/// </summary>
		public DataCode.Value totalwarShopCode { get { return (DataCode.Value)entry.totalwar_shopitem_code; } }
		public DataCode.Value targetItemCode { get { return (DataCode.Value)entry.shopitem_target_index; } }
		public uint shopItemSlot { get { return entry.shopitem_slot; } }
		public uint shopItemAmount { get { return entry.shopitem_amount; } }
		public uint shopItemPrice { get { return entry.shopitem_price; } }
		public uint shopItemSellCount { get { return entry.shopitem_sell_count; } }
	}
}
