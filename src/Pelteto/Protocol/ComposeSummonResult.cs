/*
 * Reports the summon stones, item code and item count from a compose summon.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ComposeSummonResult
	{
		public int summonStone;
		public int itemCode;
		public int itemCount;
	}
}
