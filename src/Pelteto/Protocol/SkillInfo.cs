using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// A learned skill by category and slot; usePoint is what the last upgrade cost.
	/// </summary>
	[Serializable]
	public class SkillInfo
	{
		public SkillCategory.Value category;
		public short slotIndex;
		public byte level;
		public ushort usePoint;

		public SkillInfo(SkillCategory.Value category, int slotIndex, byte level)
		{
			this.category = category;
			this.slotIndex = (short)slotIndex;
			this.level = level;
		}
	}
}
