/*
 * Reports the gold, points and compose event byte returned by composing.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ComposeResult
	{
		public long gold;
		public int point;
		public byte compose_event;
	}
}
