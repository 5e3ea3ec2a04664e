namespace Pelteto
{
	/// <summary>
	/// One level of a passive skill; its buff is found by label, so BuffTable must be loaded first.
	/// </summary>
	public class PassiveSkillTemplate : BaseDataTemplate<Schemas.passive_skill_t>
	{
		public PassiveSkillTemplate(Schemas.passive_skill_t entry) : base(entry)
		{
			if (!string.IsNullOrEmpty(entry.buff_code))
			{
				buffTemplate = DataTableUtil.getBuffTemplate(entry.buff_code);
			}
		}

		public DataCode.Value skillCode { get { return (DataCode.Value)entry.skill_code; } }
		public int skillLevel { get { return (int)entry.skill_code & 0xff; } }
		public SkillTargetType.Value targetType { get { return (SkillTargetType.Value)entry.target_type; } }
		public BuffTemplate buffTemplate { get; private set; }
	}
}
