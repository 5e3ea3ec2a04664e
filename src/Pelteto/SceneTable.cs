using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Stages keyed by scene_code.
	/// </summary>
	[Skip]
	public class SceneTable : DataTableByDataCode<SceneTable, SceneTemplate>
	{
	public SceneTable(Schemas.scene_table table) : base(table.scene_template.Length)
		{
		for (int i = 0, imax = table.scene_template.Length; i < imax; i++)
			{
			Schemas.scene_t entry = table.scene_template[i];
			add(entry.scene_code, new SceneTemplate(entry));
			DataCode.Value code = (DataCode.Value)entry.scene_code;
			if (SceneCode.isScenarioMission(code) && (!SceneCode.isValid(lastMissionScenecode) || SceneCode.isPrevScenario(lastMissionScenecode, code)))
				lastMissionScenecode = code;
			}
		}

	/// <summary>
	/// The last scenario mission, in nation, region and stage order.
	/// </summary>
	public DataCode.Value lastMissionScenecode { get; private set; }

	/// <summary>
	/// The highest region number among the nation's stages.
	/// </summary>
	public short getAllRegionCount(StageNation nation)
		{
		short count = 0;
		foreach (SceneTemplate template in templates)
			{
			if (SceneCode.getNation(template.sceneCode) == nation && count < SceneCode.getRegion(template.sceneCode))
				count = SceneCode.getRegion(template.sceneCode);
			}
		return count;
		}
	}
}
