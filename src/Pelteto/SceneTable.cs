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
			}
		}
	}
}
