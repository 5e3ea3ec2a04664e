/*
 * A serializable wrapper for a list of SupporterInfo entries.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class SupporterInfoList
	{
		public List<SupporterInfo> list;
	}
}
