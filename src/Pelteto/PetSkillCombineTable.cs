/*
 * Holds pet skill combine rows under a text key built from locked count and grade, and answers the
 * gold cost for a pair.
 */
using Beebyte.Obfuscator;

namespace Pelteto
{
	/// <summary>
	/// Keyed by "lockedCount_grade".
	/// </summary>
	[Skip]
	public class PetSkillCombineTable : DataTableByString<PetSkillCombineTable, PetSkillCombineTemplate>
	{
		public PetSkillCombineTable(Schemas.pet_skill_combine_table table) : base(table.pet_skill_combine_template.Length)
		{
			for (int i = 0; i < table.pet_skill_combine_template.Length; ++i)
			{
				Schemas.pet_skill_combine_t entry = table.pet_skill_combine_template[i];
				add(makeKey(entry.locked_count, entry.pet_grade), new PetSkillCombineTemplate(entry));
			}
		}

		/// <summary>
		/// Returns 0 when no row matches.
		/// </summary>
		public uint getCombineCost(uint lockedCount, byte grade)
		{
			PetSkillCombineTemplate template = getTemplate(makeKey(lockedCount, grade));
			if (template == null)
			{
				// A missing row and a row costing 0 both give 0, so callers cannot tell them
				// apart.
				return 0;
			}
			return template.goldCost;
		}

		static string makeKey(uint lockedCount, byte grade)
		{
			// For example, locked count 2 and grade 3 give the key "2_3", the same form the
			// constructor builds for each row.
			return lockedCount + "_" + grade;
		}
	}
}
