/*
 * Loads loading-screen tips keyed by code and groups them by the stage type encoded in each code,
 * so a random tip can be picked for a stage type. Daily dungeon tips are first narrowed to the
 * current server day.
 */
using Beebyte.Obfuscator;
using Schemas;
using System;
using System.Collections.Generic;

namespace Pelteto
{
	public class LoadingTipTemplate : BaseDataTemplate<loadingtip_t>
	{
		public LoadingTipTemplate(loadingtip_t entry) : base(entry)
		{
		}

		public DataCode.Value loadingTipCode { get { return (DataCode.Value)entry.loadingtip_code; } }
		public StageType.Value stageType { get { return LoadingTipCode.getStageType(loadingTipCode); } }
	}

	[Skip]
    public class LoadingTipTable : DataTableByDataCode<LoadingTipTable, LoadingTipTemplate>
	{
		private Dictionary<StageType.Value, List<LoadingTipTemplate>> tipByStageTypeMap = new Dictionary<StageType.Value, List<LoadingTipTemplate>>(new StageTypeComparer());
		
		public LoadingTipTable(loadingtip_table table) : base(table.loadingtip_template.Length)
		{
			for(int i = 0; i < table.loadingtip_template.Length; i++)
			{
				loadingtip_t entry = table.loadingtip_template[i];
				
				LoadingTipTemplate tipTemplate = new LoadingTipTemplate(entry);
				add(entry.loadingtip_code, tipTemplate);
				
				List<LoadingTipTemplate> tipList = null;
				if(!tipByStageTypeMap.TryGetValue(tipTemplate.stageType, out tipList))
				{
					tipList = new List<LoadingTipTemplate>();
					tipByStageTypeMap.Add(tipTemplate.stageType, tipList);
				}
				tipList.Add(tipTemplate);
			}
		}
		/// <summary>
		/// Returns null when no tip exists for the stage type.
		/// </summary>
		public LoadingTipTemplate getTemplateByStageType(StageType.Value stageType)
		{
			List<LoadingTipTemplate> tipList =  null;
			
			if(!tipByStageTypeMap.TryGetValue(stageType, out tipList))
			{
				return null;
			}
			if ( stageType == StageType.Value.DailyDungeon)
			{
				System.DayOfWeek dayOfWeek = TimeManager.toServerLocalTime(TimeManager.serverTimeUTC).DayOfWeek;
				int day = (int)dayOfWeek;
				// DayOfWeek counts Sunday as 0, so the increment makes Sunday 1 through Saturday
				// 7, matching the hundreds digit of tip indexes.
				day++;
				List<LoadingTipTemplate> tempTipList = new List<LoadingTipTemplate>();
				for(int i = 0, count = tipList.Count; i < count; ++i)
				{
					LoadingTipTemplate template = tipList[i];
					int loadingtipCode = LoadingTipCode.getIndex(template.loadingTipCode);
					// Indexes under 100 carry no day; otherwise index 305 gives day 3, a Tuesday.
					if ( 100 > loadingtipCode ) continue;
					int loadingtipDayOfWeek = loadingtipCode / 100;
					if ( day == loadingtipDayOfWeek)
					{
						tempTipList.Add(template);
					}
				}
				return RandomUtil.selectRandomly(tempTipList);
			}
			// Other stage types pick from every tip of that type.
			return RandomUtil.selectRandomly(tipList);
		}
	}
}
