/*
 * Wraps one event shop row: the shop item and group codes, slot number, the item given and its
 * amount, the payment item code and the price. Codes are cast to DataCode.Value.
 */
namespace Pelteto
{
	public class EventShopTemplate : BaseDataTemplate<Schemas.event_shop_t>
	{
		public EventShopTemplate(Schemas.event_shop_t entry) : base(entry)
		{
		}

		public DataCode.Value shopItemCode { get { return (DataCode.Value)entry.event_shopitem_code; } }
		public DataCode.Value shopGroupCode { get { return (DataCode.Value)entry.event_shop_group_code; } }
		public uint slotNumber { get { return entry.shopitem_slot; } }
		public DataCode.Value itemTargetCode { get { return (DataCode.Value)entry.shopitem_target_code; } }
		public uint itemAmount { get { return entry.shopitem_amount; } }
		public DataCode.Value paymentCode { get { return (DataCode.Value)entry.payment_code; } }
		public uint itemCost { get { return entry.shopitem_price; } }
	}
}
