namespace Pelteto
{
	/// <summary>
	/// A sales popup for a shop item; Account gives each weighted popup its draw range
	/// [minRange, maxRange).
	/// </summary>
	public class SalesPopupTemplate : BaseDataTemplate<Schemas.sales_popup_t>
	{
		public SalesPopupTemplate(Schemas.sales_popup_t entry) : base(entry)
		{
		}

		public DataCode.Value shopItemCode { get { return (DataCode.Value)entry.shop_item_code; } }
		public int displayWeight { get { return (int)entry.display_weight; } }
		public int minRange { get; set; }
		public int maxRange { get; set; }

		public bool isInRange(int value)
		{
			return minRange <= value && value < maxRange;
		}
	}
}
