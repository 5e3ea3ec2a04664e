/*
 * Carries the single message string returned when a coupon is used.
 */
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CouponUseResult {
		public string msg;
	}
}
