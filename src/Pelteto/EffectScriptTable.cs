using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Effect scripts keyed by their string code; duplicates throw on add.
	/// </summary>
	[Skip]
	public class EffectScriptTable : DataTableByString<EffectScriptTable, EffectScriptTemplate>
	{
	public EffectScriptTable(Schemas.effect_script_table table) : base(table.effect_script_template.Length)
		{
		for (int i = 0, imax = table.effect_script_template.Length; i < imax; i++)
			{
			Schemas.effect_script_t entry = table.effect_script_template[i];
			add(entry.effect_script_code, new EffectScriptTemplate(entry));
			}
		}
	}
}
