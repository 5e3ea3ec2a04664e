/*
 * Wraps a list of compose point entries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ComposePointList
	{
		public List<ComposePoint> list;
	}
}
