/*
 * Lists the ids of every item removed by an unequip-all request.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class UnEquipAllResult
	{
		public List<ItemIdStruct> unequips;
	}
}
