/*
 * Wraps one pet movement row, passing its floats through and casting its raw skill and move type
 * fields to their enums.
 */
namespace Pelteto
{
	/// <summary>
	/// How a pet group follows its owner.
	/// </summary>
	public class PetMovementTemplate : BaseDataTemplate<Schemas.pet_movement_t>
	{
		public PetMovementTemplate(Schemas.pet_movement_t entry) : base(entry)
		{
		}

		/// <summary>
		/// Player.getPetSpawnPoint uses this both as the distance behind the owner and, halved, as
		/// the sideways offset.
		/// </summary>
		public float spawnDistance { get { return entry.spawn_distance; } }
		public float spawnHeight { get { return entry.spawn_height; } }
		/// <summary>
		/// These casts do no range check, so a raw value outside the enum becomes an unnamed enum
		/// value.
		/// </summary>
		public PetSkillType skillType { get { return (PetSkillType)entry.pet_skill_type; } }
		public PetMoveType moveType { get { return (PetMoveType)entry.movement_type; } }
		public float connectionStrength { get { return entry.connection_strength; } }
		public float rotationStrength { get { return entry.rotation_strength; } }
		public float floatingTypeRotationStartDistance { get { return entry.floatingtype_rotation_start_distance; } }
		public float groundTypeMoveSpeed { get { return entry.groundtype_movespeed; } }
		public float groundTypePassedbyRotationStartDistance { get { return entry.groundtype_passedby_rotation_start_distance; } }
	}
}
