/*
 * A serializable item record, built one of three ways: empty, from a code and a count, or copied
 * field by field from an EquipmentItem with its two prefixes and four options. The typed
 * properties only cast the stored integer fields, in one direction or both. The record therefore
 * keeps raw numbers, and every view is derived on each read.
 */
using System;

namespace Pelteto.Protocol
{
	/// <summary>
	/// One item as the server sends it: consumables with a count, equipment with its level,
	/// prefixes and options. The *DataCode properties are typed views of the code fields.
	/// </summary>
	[Serializable]
	public class ItemInfo
	{
		public ItemId uid;
		public uint itemCode;
		public int itemCount;
		public int level;
		public byte lockState;
		public byte rarity;
		public byte revisionPoint;
		public uint enchant;
		public short levelup_count;
		/// <summary>
		/// -1 marks an item that sits in no equipment slot, and equipSlot then casts -1 to
		/// EquipSlot.Value.
		/// </summary>
		public sbyte slot = -1;
		public uint prefixCode1;
		public byte blessed1;
		public uint prefixCode2;
		public byte blessed2;
		public uint optionCode1;
		public uint optionCode2;
		public uint optionCode3;
		public uint optionCode4;

		public ItemInfo()
		{
		}

		/// <summary>
		/// Only the code and the count are set, so slot stays -1 and every other field stays zero.
		/// </summary>
		public ItemInfo(DataCode.Value itemCode, int itemCount)
		{
			this.itemCode = (uint)itemCode;
			this.itemCount = itemCount;
		}

		/// <summary>
		/// Copies an equipped item, its prefixes and options, into the given slot.
		/// </summary>
		public ItemInfo(EquipmentItem item, int slot)
		{
			this.uid = item.itemId;
			this.itemCode = (uint)item.itemCode;
			// An equipped item always counts as one.
			this.itemCount = 1;
			this.level = item.level;
			this.lockState = item.lockState;
			this.rarity = item.rarity;
			this.revisionPoint = item.revisionPoint;
			this.enchant = (uint)item.enchant;
			this.levelup_count = item.levelup_count;
			// The slot index is narrowed to sbyte; makeSupporterInfo passes 0 to 9, and all of
			// these fit.
			this.slot = (sbyte)slot;
			// An empty prefix entry leaves its code and its blessed byte at zero.
			Prefix prefix1 = item.prefixSlot.prefix[0];
			if (prefix1 != null)
			{
				this.prefixCode1 = prefix1.prefixCode;
				this.blessed1 = prefix1.blessedType;
			}
			Prefix prefix2 = item.prefixSlot.prefix[1];
			if (prefix2 != null)
			{
				this.prefixCode2 = prefix2.prefixCode;
				this.blessed2 = prefix2.blessedType;
			}
			// item.options must hold at least four entries, and each one is cast to uint.
			this.optionCode1 = (uint)item.options[0];
			this.optionCode2 = (uint)item.options[1];
			this.optionCode3 = (uint)item.options[2];
			this.optionCode4 = (uint)item.options[3];
		}

		public ItemId itemId {
			get { return uid; }
			set { uid = value; }
		}

		public DataCode.Value itemDataCode {
			get { return (DataCode.Value)itemCode; }
			set { itemCode = (uint)value; }
		}

		public EquipSlot.Value equipSlot { get { return (EquipSlot.Value)slot; } }

		public DataCode.Value optionDataCode1 { get { return (DataCode.Value)optionCode1; } }
		public DataCode.Value optionDataCode2 { get { return (DataCode.Value)optionCode2; } }
		public DataCode.Value optionDataCode3 { get { return (DataCode.Value)optionCode3; } }
		public DataCode.Value optionDataCode4 { get { return (DataCode.Value)optionCode4; } }

		public byte getRarity()
		{
			return rarity;
		}
	}
}
