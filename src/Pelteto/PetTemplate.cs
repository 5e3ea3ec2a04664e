namespace Pelteto
{
	/// <summary>
	/// One grade of a pet; the code packs the pet group and the grade index.
	/// </summary>
	public class PetTemplate : BaseDataTemplate<Schemas.pet_t>
	{
		public PetTemplate(Schemas.pet_t entry) : base(entry)
		{
		}

		public DataCode.Value petCode { get { return (DataCode.Value)entry.pet_code; } }
		public int petGroup { get { return PetCode.getPetGroupCode(petCode); } }
		public DataCode.Value npcCode { get { return (DataCode.Value)entry.npc_code; } }
		public uint activeSkillGroup { get { return entry.active_skill_group; } }
		public ushort maxActivePoint { get { return entry.max_active_point; } }
		/// <summary>
		/// Empty when the row names no lobby effect.
		/// </summary>
		public string gradeEffect { get { return entry.grade_effect ?? string.Empty; } }
	}
}
