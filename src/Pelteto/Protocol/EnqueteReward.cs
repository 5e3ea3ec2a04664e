/*
 * Carries a survey reward's index and the cash amount it grants.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class EnqueteReward
	{
		public int idx;
		public int cash_count;
	}
}
