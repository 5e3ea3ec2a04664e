/*
 * One supporter's code, level, experience, skill level and equipment; npcDataCode casts npcCode to
 * DataCode.Value.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class BaseSupporterInfo
	{
		public uint npcCode;
		public ushort level;
		public ulong experience;
		public ushort skillLevel = 1;
		public List<ItemInfo> equipments;

		public DataCode.Value npcDataCode { get { return (DataCode.Value)npcCode; } }
	}
}
