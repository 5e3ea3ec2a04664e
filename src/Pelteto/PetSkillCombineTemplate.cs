namespace Pelteto
{
	/// <summary>
	/// Gold cost of a pet option mix for a count of locked options and a pet grade.
	/// </summary>
	public class PetSkillCombineTemplate : BaseDataTemplate<Schemas.pet_skill_combine_t>
	{
		public PetSkillCombineTemplate(Schemas.pet_skill_combine_t entry) : base(entry)
		{
		}

		public uint goldCost { get { return entry.gold_cost; } }
	}
}
