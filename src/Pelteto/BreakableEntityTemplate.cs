namespace Pelteto
{
	/// <summary>
	/// Breakable entity row; ResourceManager loads its prefab by entry.asset_name.
	/// </summary>
	public class BreakableEntityTemplate : BaseDataTemplate<Schemas.breakable_entity_t>
		{
		public	BreakableEntityTemplate(Schemas.breakable_entity_t entry) : base(entry)
			{
			}
		public	DataCode.Value breakableEntityCode { get { return (DataCode.Value)entry.breakable_entity_code; } }
		}
}
