namespace Pelteto
{
	public class EquipTemplate : BaseDataTemplate<Schemas.equip_t>
	{
		public EquipTemplate(Schemas.equip_t entry) : base(entry)
		{
		}

		public DataCode.Value equipCode { get { return (DataCode.Value)entry.equip_code; } }
		public EquipType.Value equipType { get { return (EquipType.Value)entry.equip_type; } }
		public ItemGrade.Value itemGrade { get { return (ItemGrade.Value)entry.item_grade; } }
		public bool isMainWeapon { get { return EquipType.isMainWeapon(equipType); } }
		public bool isSubWeapon { get { return EquipType.isSubWeapon(equipType); } }
		public bool isGear { get { return EquipType.isGear(equipType); } }
		public bool isAccessary { get { return EquipType.isAccessary(equipType); } }
		public bool isThrowWeapon { get { return EquipType.isThrowWeapon(equipType); } }

		public bool hasTexture()
		{
			return !string.IsNullOrEmpty(entry.texture_name);
		}

		public int getAttackPoint(int enchant, int level, ItemGrade.Value grade)
		{
			return getPoint(entry.attack_point, entry.attack_point_level_rate, enchant, level, grade);
		}

		public int getDefensePoint(int enchant, int level, ItemGrade.Value grade)
		{
			return getPoint(entry.defence_point, entry.defence_point_level_rate, enchant, level, grade);
		}

		/// <summary>
		/// Attack and defense of the item at this level with its own grade and no enchant.
		/// </summary>
		public float getEquipmentScore(int level)
		{
			return getAttackPoint(0, level, itemGrade) + getDefensePoint(0, level, itemGrade);
		}

		/// <summary>
		/// The base grows by levelRate per level above 1 and is multiplied by the grade; the enchant
		/// step found in EquipEnhanceTable adds its rate of that and its flat base.
		/// </summary>
		int getPoint(ushort basePoint, float levelRate, int enchant, int level, ItemGrade.Value grade)
		{
			float point = (basePoint + levelRate * (level - 1)) * (int)grade;
			EquipEnhanceTemplate enhance = EquipEnhanceTable.instance.getTemplate((DataCode.Value)enchant);
			if (enhance != null)
			{
				point += point * enhance.entry.addition_rate + enhance.entry.addition_base;
			}
			return Stats.toInteger(point);
		}
	}
}
