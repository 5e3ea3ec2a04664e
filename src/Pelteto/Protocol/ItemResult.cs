/*
 * Results of item recycling, selling, enchanting, levelling and inventory expansion, plus
 * CostumeItemInfo, which compresses an ItemInfo into a costume group, grade and prefix data and
 * can rebuild the costume code from group and grade.
 */
using System;
using System.Collections.Generic;

namespace Pelteto.Protocol
{
	[Serializable]
	public class RecycleItemByGradeResult {
		public List<Pelteto.ItemGrade.Value> gradeList;
		public AddedItemInfo createdItem;
	}

	[Serializable]
	public class recycleType
    {
        public CategoryType type;
        public Pelteto.ItemGrade.Value rarity;
    }

	[Serializable]
	public class RecycleItemsResult {
        public List<recycleType> recycleTypeList;
        public List<ItemIdStruct> recycleItemList;
        public List<AddedItemInfo> createdItems;
    }

	[Serializable]
	public class SoldItemByGradeResult {
		public List<Pelteto.ItemGrade.Value> gradeList;
		public List<ItemIdStruct> sellItemList;
		public uint gold; 
	}

	[Serializable]
	public class EnchantEquipmentResult {
		public ItemId uid;
		public ItemId shardId;
		public uint shard_cost;
		public uint gold_cost;
	}
	
	[Serializable]
	public class EquipmentLevelUpResult {
		public ItemId uid;
		public uint cost;
		public Int32 level;
	}

	[Serializable]
	public class EquipCostumeResult {
		public DataCode.Value costume_code;
	}
	[Serializable]
	public class CostumeItemInfo {
		/// <summary>
		/// A null iteminfo returns early and leaves every field at its default, so group is 0 and
		/// itemDataCode reports Invalid.
		/// </summary>
		public CostumeItemInfo(ItemInfo iteminfo) {
			if(iteminfo == null) {
				return;
			}
			// CostumeCode splits the item code into group and grade, which itemDataCode later
			// recombines.
			group = (short)CostumeCode.getCostumeGroupCode((DataCode.Value)iteminfo.itemCode);
			grade = (byte)CostumeCode.getCostumeGrade((DataCode.Value)iteminfo.itemCode);
			prefixCode1 = iteminfo.prefixCode1;
			prefixCode2 = iteminfo.prefixCode2;
			blessed1 = iteminfo.blessed1;
			blessed2 = iteminfo.blessed2;
		}

		public DataCode.Value itemDataCode {
			// Only a positive group is rebuilt through CostumeCode; a group of 0 or below yields
			// DataCode.Value.Invalid.
			get { return 0 < group ? CostumeCode.getCostumeCode(group, grade) : DataCode.Value.Invalid; }
		}

		public short group;
		public byte grade;
		public uint prefixCode1;
		public byte blessed1;
		public uint prefixCode2;
		public byte blessed2;
	}

	[Serializable]
	public class ExpandInventoryResult {
		public uint cost;
	}
}
