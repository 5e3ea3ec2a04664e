/*
 * Indexes daily dungeon templates by code and also groups them by a type derived from each code.
 * It translates between dungeon codes and scene codes by scanning all templates.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class DailyDungeonTable : DataTableByDataCode<DailyDungeonTable, DailyDungeonTemplate>
	{
		/// <summary>
		/// Several templates can share one type key in this multi-valued dictionary.
		/// </summary>
		private MultiSortedDictionary<int,DailyDungeonTemplate> dailyDungeons = new MultiSortedDictionary<int,DailyDungeonTemplate>();
		
		public DailyDungeonTable(Schemas.daily_dungeon_table table) : base(table.daily_dungeon_template.Length)
		{
			for (int i = 0, imax = table.daily_dungeon_template.Length; i < imax; i++)
			{
				Schemas.daily_dungeon_t entry = table.daily_dungeon_template[i];

				DataCode.Value index = (DataCode.Value)entry.daily_dungeon_code;
				add(entry.daily_dungeon_code, new DailyDungeonTemplate(entry));
				// Reads the template back from _map under the key that add just stored.
				dailyDungeons.Add((int)DailyDungeonCode.getType(index), _map[index]);
				
			}
		}
		public List<DailyDungeonTemplate>	getTemplateListByElementType(int elementType)
		{
			return dailyDungeons[elementType];
		}
		/// <summary>
		/// Linear search that returns the first matching template's dungeon code, or Invalid when
		/// no template uses sceneCode.
		/// </summary>
		public DataCode.Value getDailyDungeonCode(DataCode.Value sceneCode)
		{
			foreach (DailyDungeonTemplate template in templates)
			{
				if(template.sceneCode == sceneCode)
				{
					return template.dailyDungeonCode;
				}
			}
			return DataCode.Value.Invalid;
		}
		/// <summary>
		/// The reverse of getDailyDungeonCode, with the same first-match and Invalid rules.
		/// </summary>
		public DataCode.Value getSceneCode(DataCode.Value dailyDungeonCode)
		{
			foreach (DailyDungeonTemplate template in templates)
			{
				if(template.dailyDungeonCode == dailyDungeonCode)
				{
					return template.sceneCode;
				}
			}
			return DataCode.Value.Invalid;
		}
	}
}
