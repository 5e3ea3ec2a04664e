using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// How often a shop item was bought, and when the count runs out.
	/// </summary>
	[Serializable]
	public class ShopBuyItemInfo
	{
		public int shopItemCode;
		public int buycount;
		public DateTime endTime {
			get { return endTimeUTC.ToLocalTime(); }
			set { endTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime endTimeUTC;

		public DataCode.Value shopItemDataCode { get { return (DataCode.Value)shopItemCode; } }
	}
}
