/*
 * Builds the pet movement lookup from the schema rows, one template per row.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Keyed by pet group code.
	/// </summary>
	[Skip]
	public class PetMovementTable : DataTableByDataCode<PetMovementTable, PetMovementTemplate>
	{
		public PetMovementTable(Schemas.pet_movement_table table) : base(table.pet_movement_template.Length)
		{
			for (int i = 0; i < table.pet_movement_template.Length; ++i)
			{
				Schemas.pet_movement_t entry = table.pet_movement_template[i];
				// The group code is cast to uint to serve as the key, so every pet of a group
				// shares this row's movement settings.
				add((uint)entry.pet_group_code, new PetMovementTemplate(entry));
			}
		}
	}
}
