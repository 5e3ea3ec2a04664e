/*
 * Wraps one selection_t schema entry and exposes its raw numeric fields as typed values.
 */
namespace Pelteto
{
	/// <summary>
	/// One choice of a selection box.
	/// </summary>
	public class SelectionTemplate : BaseDataTemplate<Schemas.selection_t>
	{
		public SelectionTemplate(Schemas.selection_t entry) : base(entry)
		{
		}

		/// <summary>
		/// Casts the stored numbers to DataCode.Value or int.
		/// </summary>
		public DataCode.Value selectionCode { get { return (DataCode.Value)entry.selection_code; } }
		public int groupIndex { get { return (int)entry.group_index; } }
		public DataCode.Value targetItemCode { get { return (DataCode.Value)entry.item_code; } }
	}
}
