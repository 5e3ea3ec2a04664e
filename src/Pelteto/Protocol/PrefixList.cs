/*
 * A serializable wrapper around a list of PrefixScroll entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PrefixList
	{
		public List<PrefixScroll> list;
	}
}
