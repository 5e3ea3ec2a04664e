namespace Pelteto
{
	/// <summary>
	/// Essence needed to raise a supporter's active skill to this level.
	/// </summary>
	public class SupporterSkillTemplate : BaseDataTemplate<Schemas.supporter_skill_t>
	{
		public SupporterSkillTemplate(Schemas.supporter_skill_t entry) : base(entry)
		{
		}

		public int needEssence { get { return (int)entry.need_essence; } }
	}
}
