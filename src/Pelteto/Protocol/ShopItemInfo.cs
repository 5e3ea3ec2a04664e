using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A shop item's sale window, discount and limits. MinValue marks a time that is not set;
	/// the checks take UTC times.
	/// </summary>
	[Serializable]
	public class ShopItemInfo
	{
		public int shopItemCode;
		public int buylimit;
		/// <summary>
		/// Discount in percent.
		/// </summary>
		public int discount;
		public bool isHotItem;
		public byte display_order;
		/// <summary>
		/// Added to display_order when sorting; set by the screen, not by the server.
		/// </summary>
		public int displayOrderOffet;
		public DateTime startTimeUTC = DateTime.MinValue;
		public DateTime endTimeUTC = DateTime.MinValue;
		public DateTime discountStartTimeUTC = DateTime.MinValue;
		public DateTime discountEndTimeUTC = DateTime.MinValue;
		public DateTime newEndTimeUTC = DateTime.MinValue;

		public DataCode.Value shopItemDataCode { get { return (DataCode.Value)shopItemCode; } }

		public DateTime startTime { get { return startTimeUTC.ToLocalTime(); } }
		public DateTime endTime { get { return endTimeUTC.ToLocalTime(); } }
		public DateTime discountStartTime { get { return discountStartTimeUTC.ToLocalTime(); } }
		public DateTime discountEndTime { get { return discountEndTimeUTC.ToLocalTime(); } }

		public bool hasStartTime { get { return startTimeUTC != DateTime.MinValue; } }
		public bool hasStartEndTime { get { return hasStartTime && endTimeUTC != DateTime.MinValue; } }
		public bool hasDiscount { get { return 0 < discount && discountEndTimeUTC != DateTime.MinValue; } }

		/// <summary>
		/// An item without a sale window is always on sale.
		/// </summary>
		public bool isOnShop(DateTime utcNow)
		{
			if (hasStartTime && utcNow < startTimeUTC) {
				return false;
			}
			return endTimeUTC == DateTime.MinValue || utcNow < endTimeUTC;
		}

		public bool isOnDiscount(DateTime utcNow)
		{
			return hasDiscount && discountStartTimeUTC <= utcNow && utcNow < discountEndTimeUTC;
		}

		public bool isNew(DateTime utcNow)
		{
			return utcNow < newEndTimeUTC;
		}
	}
}
