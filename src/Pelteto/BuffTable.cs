/*
 * Builds buff templates indexed both by code and by label. It initializes them only after every
 * template is registered, because initialize resolves effects that name other buffs by label.
 * Those lookups go through BuffTable.instance, which the base constructor has already set to this
 * table.
 */
using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	[Skip]
	public class BuffTable : DataTableByDataCode<BuffTable, BuffTemplate>
	{
	Dictionary<string, BuffTemplate> _mapByLabel;

	public BuffTable(Schemas.buff_table table) : base(table.buff_template.Length)
		{
		_mapByLabel = new Dictionary<string, BuffTemplate>(table.buff_template.Length);

		for (int i = 0, imax = table.buff_template.Length; i < imax; i++)
			{
			Schemas.buff_t entry = table.buff_template[i];
			BuffTemplate template= new BuffTemplate(entry);
			    add(entry.code, template);
				// Dictionary.Add throws on a repeated label, so labels must be unique just as
				// codes are.
				_mapByLabel.Add(template.entry.label, template);
			}
		foreach (KeyValuePair<DataCode.Value, BuffTemplate> pair in _map)
			{

			BuffTemplate template = pair.Value as BuffTemplate;
			template.initialize();
			}
		}
      /// <summary>
      /// Returns null for an unknown label.
      /// </summary>
      public BuffTemplate getTemplateByLabel(string label)
		{
		BuffTemplate template = null;

		_mapByLabel.TryGetValue(label, out template);

		return template;
		}
	}
}
