/*
 * Wraps one player row and casts its raw fields to role, weapon and attack enums and codes. Job
 * type and job step are unpacked from the player code on every read, not stored.
 */
namespace Pelteto
{
	/// <summary>
	/// One job and job step of the player's avatar; the code packs both.
	/// </summary>
	public class PlayerTemplate : BaseDataTemplate<Schemas.player_t>
	{
		public PlayerTemplate(Schemas.player_t entry) : base(entry)
		{
			// The base stats object is made once per template, so every reader shares the same
			// instance.
			baseStats = new BaseStats(this);
		}

		public DataCode.Value playerCode { get { return (DataCode.Value)entry.player_code; } }
		/// <summary>
		/// Both job getters decode the same player code through PlayerCode, so they always agree
		/// with playerCode.
		/// </summary>
		public JobType.Value jobType { get { return PlayerCode.getJobType(playerCode); } }
		public JobStepType.Value jobStepType { get { return PlayerCode.getJobStepType(playerCode); } }
		public RoleType.Value roleType { get { return (RoleType.Value)entry.role_type; } }
		public SubRoleType.Value subRoleType { get { return (SubRoleType.Value)entry.subrole_type; } }
		public RoleType.Value transRoleType { get { return (RoleType.Value)entry.trans_role_type; } }
		public SubRoleType.Value transSubRoleType { get { return (SubRoleType.Value)entry.trans_subrole_type; } }
		/// <summary>
		/// The weapon types and codes are plain casts with no range check.
		/// </summary>
		public EquipType.Value mainWeaponEquipType { get { return (EquipType.Value)entry.weapon_type; } }
		public EquipType.Value subWeaponEquipType { get { return (EquipType.Value)entry.subweapon_type; } }
		public DataCode.Value mainWeaponCode { get { return (DataCode.Value)entry.main_weapon_code; } }
		public DataCode.Value subWeaponCode { get { return (DataCode.Value)entry.sub_weapon_code; } }
		public AttackPointType attackPointType { get { return (AttackPointType)entry.attack_point_type; } }
		public string portraitName { get { return entry.portrait_name; } }
		public float inventoryStandAngle { get { return entry.inventory_start_angle; } }
		public float scaleForLobby { get { return entry.lobby_scale; } }
		public float transformScaleForLobby { get { return entry.transform_lobby_scale; } }
		public BaseStats baseStats { get; private set; }
	}
}
