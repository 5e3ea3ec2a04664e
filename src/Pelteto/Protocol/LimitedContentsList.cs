/*
 * Wraps a list of time-limited content entries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class LimitedContentsList
	{
		public List<LimitedContents> list;
	}
}
