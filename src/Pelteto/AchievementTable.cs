/*
 * Builds the achievement lookup from the loaded schema table, one template per row keyed by its
 * achievement code, and turns those templates into per-achievement progress records.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class AchievementTable : DataTableByDataCode<AchievementTable, AchievementTemplate>
	{
		public AchievementTable(Schemas.achievement_table table) : base(table.achievement_template.Length)
		{
			for (int i = 0; i < table.achievement_template.Length; ++i)
			{
				Schemas.achievement_t entry = table.achievement_template[i];
				add(entry.achievement_code, new AchievementTemplate(entry));
			}
		}

		/// <summary>
		/// Fills list with one info per achievement; codes in cleared start as rewarded.
		/// </summary>
		public void getList(HashSet<DataCode.Value> cleared, Dictionary<DataCode.Value, AchievementInfo> list)
		{
			// Every template adds one entry with Dictionary.Add, so list must not already hold any
			// of these codes, and a second call on the same dictionary throws. cleared must not be
			// null.
			foreach (AchievementTemplate template in _map.Values)
			{
				AchievementInfo info = new AchievementInfo();
				info.targetType = template.entry.target_type;
				info.target_value = template.entry.target_value;
				info.target_count = template.entry.target_count;
				info.isRewarded = cleared.Contains(template.achievementCode);
				list.Add(template.achievementCode, info);
			}
		}
	}
}
