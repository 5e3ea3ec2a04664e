/*
 * Carries the server's time in local and UTC forms, plus an integer offset.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ServerTime
	{
		public DateTime time;
		public DateTime timeUTC;
		public int offset;
	}
}
