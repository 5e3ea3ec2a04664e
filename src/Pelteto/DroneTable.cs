/*
 * Builds drone templates keyed by drone code. Each template parses its '/'-separated numeric
 * fields when constructed.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	[Skip]
	public class DroneTable : DataTableByDataCode<DroneTable, DroneTemplate>
	{
	public DroneTable(Schemas.drone_table table) : base(table.drone_template.Length)
		{
		for	(int i=0, imax=table.drone_template.Length ; i < imax ; i++)
			{
			Schemas.drone_t entry = table.drone_template[i];
		    add(entry.drone_code, new DroneTemplate(entry));
		    }
		}
	}
}
