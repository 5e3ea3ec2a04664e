/*
 * Wraps one shop row from the data tables and exposes its raw fields as typed values, casting
 * codes to DataCode.Value and to the shop enums. The cooldown properties look the sold target up
 * in ConsumableItemTable, so that table must be loaded before they are read, and they give a
 * nonzero value only when the target is a consumable item.
 */
namespace Pelteto
{
	public class ShopItemTemplate : BaseDataTemplate<Schemas.shop_item_t>
	{
		public ShopItemTemplate(Schemas.shop_item_t entry) : base(entry)
		{
		}

		public DataCode.Value shopItemCode { get { return (DataCode.Value)entry.shop_item_code; } }
		public ShopCategory shopCategoty { get { return (ShopCategory)entry.category; } }
		public ShopDisplayType displayInShop { get { return (ShopDisplayType)entry.display_in_shop; } }
		public int displayOrder { get { return entry.item_display_number; } }
		public PaymentMethod paymentMethod { get { return (PaymentMethod)entry.payment_method; } }
		public uint itemCost { get { return entry.item_cost; } }
		public PaymentMethod paymentMethod2 { get { return (PaymentMethod)entry.payment_method2; } }
		public uint itemCost2 { get { return entry.item_cost2; } }
		public DataCode.Value targetItemCode { get { return (DataCode.Value)entry.target_item_code; } }
		public uint itemCount { get { return entry.item_count; } }
		public string atlasName { get { return entry.atlas_name; } }
		public string iconName { get { return entry.icon_name; } }
		public string productId { get { return entry.product_id; } }
		/// <summary>
		/// Checks only the first payment method; paymentMethod2 plays no part here.
		/// </summary>
		public bool isRealMoneyItem { get { return paymentMethod == PaymentMethod.RealMoney; } }
		/// <summary>
		/// A second way to pay exists whenever paymentMethod2 is anything but Invalid, and
		/// itemCost2 is its price.
		/// </summary>
		public bool hasSubPaymentMethod { get { return paymentMethod2 != PaymentMethod.Invalid; } }

		/// <summary>
		/// Minutes between free bonuses: the cooldown of the consumable item sold, 0 for other goods.
		/// </summary>
		public int getCooltime
		{
			get
			{
				// A target that is not a consumable item gives a null lookup and falls to the 0
				// branch below.
				ConsumableItemTemplate item = ConsumableItemTable.instance.getTemplate(targetItemCode);
				if (item == null)
				{
					return 0;
				}
				return item.entry.cooldown_time;
			}
		}

		/// <summary>
		/// Each read repeats the table lookup, because getCooltime is computed and not stored.
		/// </summary>
		public bool hasCooltime { get { return getCooltime > 0; } }
	}
}
