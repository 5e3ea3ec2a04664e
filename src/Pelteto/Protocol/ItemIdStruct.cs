/*
 * Wraps a single item id so it can travel as an object.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;

namespace Pelteto.Protocol
{
	[Serializable]
	public class ItemIdStruct
	{
		public ItemId uid;
	}
}
