/*
 * Carries a fatigue amount, its update time stored as local time with a UTC view, and a
 * remaining-time count.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class FatiguInfo
	{
		public ushort fatigue;
		public DateTime fatigueUpdateTime;
		public int leftTime;

		public DateTime fatigueUpdateTimeUTC { get => fatigueUpdateTime.ToUniversalTime(); set => fatigueUpdateTime = value.ToLocalTime(); }
	}
}
