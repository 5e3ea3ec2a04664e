namespace Pelteto
{
	/// <summary>
	/// One level of an active, combo or transform skill.
	/// </summary>
	public class SkillTemplate : BaseDataTemplate<Schemas.skill_t>
	{
		public SkillTemplate(Schemas.skill_t entry) : this(entry, (DataCode.Value)entry.skill_code)
		{
		}

		/// <summary>
		/// A level the table lacks, sharing the row of a lower level of the same group.
		/// </summary>
		public SkillTemplate(Schemas.skill_t entry, DataCode.Value skillCode) : base(entry)
		{
			this.skillCode = skillCode;
		}

		public DataCode.Value skillCode { get; private set; }
		public int skillLevel { get { return (int)skillCode & 0xff; } }
		public SkillRoleType.Value skillRoleType { get { return (SkillRoleType.Value)entry.skill_role_type; } }
		public EffectType.Value scrollSkillEffectType { get { return (EffectType.Value)entry.scroll_effect; } }
		public float scrollSkillEffectRate { get { return entry.scroll_effect_rate; } }

		public bool isSkillNeedScroll()
		{
			return entry.scroll_use > 0;
		}
	}
}
