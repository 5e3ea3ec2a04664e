/*
 * Wraps a list of catalog entries sent as one message.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CatalogList
	{
		public List<CatalogData> list;
	}
}
