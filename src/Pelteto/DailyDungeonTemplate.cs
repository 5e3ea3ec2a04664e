/*
 * Exposes a daily dungeon row's own code and its scene code, which the table uses to map between
 * the two.
 */
namespace Pelteto
{
	public class DailyDungeonTemplate : BaseDataTemplate<Schemas.daily_dungeon_t>
		{
		public	DailyDungeonTemplate(Schemas.daily_dungeon_t entry) : base(entry)
			{
			}
		public	DataCode.Value dailyDungeonCode { get { return (DataCode.Value)entry.daily_dungeon_code; } }
		public	DataCode.Value sceneCode { get { return (DataCode.Value)entry.scene_code; } }
		}
}
