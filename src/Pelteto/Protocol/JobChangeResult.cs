/*
 * Results for item and equipment creation, job change with its supplied items, and skill
 * level-ups; equipment results carry two prefix index and level pairs.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class CreateItemResult {
		public uint unique;
		public Pelteto.DataCode.Value itemCode;
		/// <summary>
		/// Defaults to 1, so a result without an explicit count stands for a single item.
		/// </summary>
		public uint itemCount = 1;
	};
	
	[Serializable]
	public class CreateEquipmentResult {
		public uint unique;
		public Pelteto.DataCode.Value itemCode;
		public ushort prefixIndex1;
		public byte prefixLevel1;
		public ushort prefixIndex2;
		public byte prefixLevel2;
	};
	
	[Serializable]
	public class JobChangeResult {
		public AvatarId avatarId;
		public DataCode.Value playerCode;
		public List<ItemInfo> supplyItems;
	};

	[Serializable]
	public class SkillLevelupResult {
		public List<SkillInfo> list;
	};
}
