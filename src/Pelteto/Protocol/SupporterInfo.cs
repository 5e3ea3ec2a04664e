using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	/// <summary>
	/// An owned supporter: the shared fields plus its card count and state.
	/// </summary>
	[Serializable]
	public class SupporterInfo : BaseSupporterInfo
	{
		public ushort cardCount;
		public int state;

		public SupporterInfo()
		{
		}

		/// <summary>
		/// A snapshot of supporter under another code, card count and skill level.
		/// </summary>
		public SupporterInfo(Supporter supporter, uint npcCode, ushort cardCount, ushort skillLevel)
		{
			this.npcCode = npcCode;
			this.level = (ushort)supporter.currentLevel;
			this.experience = supporter.currentExperience;
			this.skillLevel = skillLevel;
			this.cardCount = cardCount;
			this.state = supporter.state;
			this.equipments = new List<ItemInfo>();
			for (int i = 0; i < 10; i++)
			{
				EquipmentItem item = supporter.getEquippedItem((EquipSlot.Value)i);
				if (item != null)
				{
					this.equipments.Add(new ItemInfo(item, i));
				}
			}
		}
	}
}
