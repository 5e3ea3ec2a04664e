/*
 * Wraps one npc_t table row and exposes its columns as typed values, casting the raw numbers to
 * the game's enums and data codes. The constructor gathers the five active and five passive skill
 * columns into lists, skipping invalid codes, and then builds baseStats from this template. The
 * supporter skill getters read those lists, and NpcCode derives the group code, index and grade
 * from the npc code.
 */
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Monster, supporter or pet definition; the code packs the group and the grade index.
	/// </summary>
	public class NpcTemplate : BaseDataTemplate<Schemas.npc_t>
	{
		/// <summary>
		/// Five slots each, matching the five active and five passive columns.
		/// </summary>
		List<DataCode.Value> _activeSkills = new List<DataCode.Value>(5);
		List<DataCode.Value> _passiveSkills = new List<DataCode.Value>(5);

		public NpcTemplate(Schemas.npc_t entry) : base(entry)
		{
			// Column order is kept, but an invalid column is skipped, so list indices do not match
			// column numbers: with active_1 invalid and active_2 set, active_2 ends up at index 0.
			addSkill(_activeSkills, entry.active_1);
			addSkill(_activeSkills, entry.active_2);
			addSkill(_activeSkills, entry.active_3);
			addSkill(_activeSkills, entry.active_4);
			addSkill(_activeSkills, entry.active_5);
			addSkill(_passiveSkills, entry.passive_1);
			addSkill(_passiveSkills, entry.passive_2);
			addSkill(_passiveSkills, entry.passive_3);
			addSkill(_passiveSkills, entry.passive_4);
			addSkill(_passiveSkills, entry.passive_5);
			// Built last, after both skill lists are filled.
			baseStats = new BaseStats(this);
		}

		public DataCode.Value npcCode { get { return (DataCode.Value)entry.npc_code; } }
		/// <summary>
		/// The group code and index are both unpacked from npcCode by NpcCode.
		/// </summary>
		public int npcGroupCode { get { return NpcCode.getNpcGroupCode(npcCode); } }
		public int npcGroupIndex { get { return NpcCode.getNpcGroupIndex(npcCode); } }
		/// <summary>
		/// Grade of the group's first stage, which min_index names.
		/// </summary>
		public ItemGrade.Value npcOriginGrade { get { return NpcCode.getNpcGrade(entry.min_index); } }
		public NpcType.Value npcType { get { return (NpcType.Value)entry.npc_type; } }
		public MonsterGrade.Value monsterGrade { get { return (MonsterGrade.Value)entry.monster_grade; } }
		public ElementType elementType { get { return (ElementType)entry.monster_element_type; } }
		public NpcSize.Value npcSize { get { return (NpcSize.Value)entry.size; } }
		public AttackPointType attackPointType { get { return (AttackPointType)entry.attack_point_type; } }
		public RoleType.Value roleType { get { return (RoleType.Value)entry.role_type; } }
		public SubRoleType.Value subRoleType { get { return (SubRoleType.Value)entry.subrole_type; } }
		public EquipType.Value mainWeaponUseType { get { return (EquipType.Value)entry.mainWeapon_useType; } }
		public EquipType.Value subWeaponUseType { get { return (EquipType.Value)entry.subWeapon_useType; } }
		public DataCode.Value mainWeaponCode { get { return (DataCode.Value)entry.main_weapon_code; } }
		public DataCode.Value subWeaponCode { get { return (DataCode.Value)entry.sub_weapon_code; } }
		public string iconName { get { return entry.portrait_name; } }
		public float inventoryStandAngle { get { return entry.Inventory_start_angle; } }
		public BaseStats baseStats { get; private set; }

		public bool hasTexture()
		{
			return !string.IsNullOrEmpty(entry.texture_name);
		}

		/// <summary>
		/// The first active skill group, Invalid when there is none.
		/// </summary>
		public DataCode.Value getSupportersActiveSkill()
		{
			return _activeSkills.Count > 0 ? _activeSkills[0] : DataCode.Value.Invalid;
		}

		/// <summary>
		/// The first valid passive skill in column order, or Invalid when there is none.
		/// </summary>
		public DataCode.Value getSupportersPassiveSkill()
		{
			return _passiveSkills.Count > 0 ? _passiveSkills[0] : DataCode.Value.Invalid;
		}

		public DataCode.Value getSupportersComboSkill()
		{
			// Cast straight from the row, without the validity check the other skill getters
			// apply.
			return (DataCode.Value)entry.combo_skill_group;
		}

		public List<DataCode.Value> getAllSupporterActiveSkills()
		{
			// Returns the template's own list, so a caller that changes it changes it for every
			// user of this template.
			return _activeSkills;
		}

		public List<DataCode.Value> getAllSupportersPassiveSkills()
		{
			return _passiveSkills;
		}

		static void addSkill(List<DataCode.Value> skills, uint code)
		{
			// Codes that DataCode reports as invalid are left out of the list.
			if (DataCode.isValid((DataCode.Value)code))
			{
				skills.Add((DataCode.Value)code);
			}
		}
	}
}
