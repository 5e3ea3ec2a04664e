/*
 * Wraps a list of brief avatar summaries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SimpleAvatarInfoList
	{
		public List<SimpleAvatarInfo> list;
	}
}
