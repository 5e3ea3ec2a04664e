using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// An item and the slot it goes into; equipSlot is a typed view of slot.
	/// </summary>
	[Serializable]
	public class EquipInfo
	{
		public ItemId itemId;
		public sbyte slot;

		public EquipSlot.Value equipSlot {
			get { return (EquipSlot.Value)slot; }
			set { slot = (sbyte)value; }
		}
	}
}
