/*
 * Wraps a list of buff entries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class BuffList
	{
		public List<BuffInfo> buffList;
	}
}
