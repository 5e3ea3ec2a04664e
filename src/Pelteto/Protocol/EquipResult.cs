/*
 * Lists the items newly equipped and the ids of items taken off.
 */
using Newtonsoft.Json;
using Pelteto.Protocol;
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class EquipResult
	{
		public List<EquipInfo> equips;
		public List<ItemId> unequips;
	}
}
