namespace Pelteto
{
	/// <summary>
	/// Experience range of one level, with the myth upgrade cost of items of that level.
	/// </summary>
	public class ExpTemplate : BaseDataTemplate<Schemas.exp_t>
	{
		public ExpTemplate(Schemas.exp_t entry) : base(entry)
		{
		}

		public int level { get { return entry.level; } }
		public ulong minExp { get { return entry.min_exp; } }
		public ulong maxExp { get { return entry.max_exp; } }
		public int mythMaterialAmount1 { get { return entry.gear_myth_material1_count; } }
		public int mythMaterialAmount2 { get { return entry.gear_myth_material2_count; } }
		public uint mythGoldCost { get { return entry.gear_myth_gold; } }
	}
}
