/*
 * Wraps a list of representative supporter entries, each tied to an account.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RepresentSupporterList
	{
		public List<RepresentSupporterListInfo> list;
	}
}
