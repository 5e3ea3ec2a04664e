/*
 * Builds the relationship table from its schema rows, adding one RelationshipTemplate per row in
 * row order.
 */
using Beebyte.Obfuscator;
using Schemas;

namespace Pelteto
{
	/// <summary>
	/// Keyed by relationship_code.
	/// </summary>
	[Skip]
	public class RelationshipTable : DataTableByDataCode<RelationshipTable, RelationshipTemplate>
	{
		/// <summary>
		/// The row count sets the table's initial capacity.
		/// </summary>
		public RelationshipTable(relationship_table table) : base(table.relationship_template.Length)
		{
			for (int i = 0; i < table.relationship_template.Length; ++i)
			{
				relationship_t entry = table.relationship_template[i];
				add(entry.relationship_code, new RelationshipTemplate(entry));
			}
		}
	}
}
