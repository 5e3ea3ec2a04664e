namespace Pelteto
{
	/// <summary>
	/// Battle power weights of one score part (0 character, 1 equipment, 2 myth option, 3 option,
	/// 4 prefix, 5 costume).
	/// </summary>
	public class AvatarBattlepowerTemplate : BaseDataTemplate<Schemas.avatar_battlepower_t>
	{
		public AvatarBattlepowerTemplate(Schemas.avatar_battlepower_t entry) : base(entry)
		{
		}

		public float grade { get { return entry.grade; } }
		public float enhance { get { return entry.enhance; } }
	}
}
