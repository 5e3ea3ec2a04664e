/*
 * Builds costume templates keyed by costume code. Each template resolves its three option effects
 * on construction, which reads the buff and effect script tables.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class CostumeTable : DataTableByDataCode<CostumeTable, CostumeTemplate>
	{
		public CostumeTable(Schemas.costume_table table):base(table.costume_template.Length)
		{
			for (int i = 0, imax = table.costume_template.Length; i < imax; i++)
			{
				Schemas.costume_t entry = table.costume_template[i];
				add(entry.costume_code, new CostumeTemplate(entry));
			}
		}
	}
}
