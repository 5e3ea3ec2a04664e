using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// Mileage points, free summon intervals and when each free summon was last taken.
	/// </summary>
	[Serializable]
	public class ShopBonusInfo
	{
		public int normalMileage;
		public int premiumMileage;
		public int normalSupporterCouponTimeInterval;
		public int premiumSupporterCouponTimeInterval;
		public DateTime normalBuyTime {
			get { return normalBuyTimeUTC.ToLocalTime(); }
			set { normalBuyTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime normalBuyTimeUTC;
		public DateTime premiumBuyTime {
			get { return premiumBuyTimeUTC.ToLocalTime(); }
			set { premiumBuyTimeUTC = value.ToUniversalTime(); }
		}
		public DateTime premiumBuyTimeUTC;
	}
}
