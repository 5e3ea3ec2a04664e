namespace Pelteto
{
	public class SkillGroupTemplate : BaseDataTemplate<Schemas.skill_group_t>
	{
		/// <summary>
		/// skill_icon names a sprite of the common skill icon atlas.
		/// </summary>
		const string skillIconAtlasName = "Skillicon_Common";

		public SkillGroupTemplate(Schemas.skill_group_t entry) : base(entry)
		{
		}

		public DataCode.Value skillGroupCode { get { return (DataCode.Value)entry.skill_group_code; } }

		/// <summary>
		/// Atlas and sprite of the group's icon.
		/// </summary>
		public KeyValue getSkillIconInfo()
		{
			return new KeyValue(skillIconAtlasName, entry.skill_icon);
		}
	}
}
