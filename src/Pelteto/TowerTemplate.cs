namespace Pelteto
{
	/// <summary>
	/// One floor of a tower; the code packs the tower id and the floor.
	/// </summary>
	public class TowerTemplate : BaseDataTemplate<Schemas.tower_t>
	{
		public TowerTemplate(Schemas.tower_t entry) : base(entry)
		{
		}

		public DataCode.Value towerCode { get { return (DataCode.Value)entry.tower_code; } }
		public int towerID { get { return TowerCode.getTowerId(towerCode); } }
		public int floor { get { return TowerCode.getFloor(towerCode); } }
		public ushort levelLimit { get { return entry.level_limit; } }
		public DataCode.Value sceneCode { get { return (DataCode.Value)entry.scene_code; } }
		public DataCode.Value reward_code { get { return (DataCode.Value)entry.reward_code; } }
		public uint reward_amount_min { get { return entry.reward_value_min; } }
		public uint reward_amount_max { get { return entry.reward_value_max; } }
	}
}
