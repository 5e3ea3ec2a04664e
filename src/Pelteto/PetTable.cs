using Beebyte.Obfuscator;
using System.Collections.Generic;

namespace Pelteto
{
	/// <summary>
	/// Pets keyed by pet code, with a second index by the NPC that shows them.
	/// </summary>
	[Skip]
	public class PetTable : DataTableByDataCode<PetTable, PetTemplate>
	{
		Dictionary<DataCode.Value, PetTemplate> _mapByNpcCode = new Dictionary<DataCode.Value, PetTemplate>(new DataCodeComparer());

		public PetTable(Schemas.pet_table table) : base(table.pet_template.Length)
		{
			for (int i = 0; i < table.pet_template.Length; ++i)
			{
				Schemas.pet_t entry = table.pet_template[i];
				PetTemplate template = new PetTemplate(entry);
				add(entry.pet_code, template);
				_mapByNpcCode[template.npcCode] = template;
			}
		}

		/// <summary>
		/// Returns null when no pet uses the NPC.
		/// </summary>
		public PetTemplate getTemplateByNpcCode(DataCode.Value npcCode)
		{
			PetTemplate template = null;
			_mapByNpcCode.TryGetValue(npcCode, out template);
			return template;
		}
	}
}
