/*
 * Wraps a plain list of integers returned by a generic request.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class PublicListResult
	{
		public List<int> list;
	}
}
