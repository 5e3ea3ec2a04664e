/*
 * Fixes the key type to DataCode.Value with a DataCodeComparer, and lets loaders add rows by their
 * raw uint code.
 */
namespace Pelteto
{
	public class DataTableByDataCode<TableType, DataType> : BaseDataTable<TableType, DataType, DataCode.Value> where TableType : class where DataType : class
	{
	public DataTableByDataCode(int capacity) : base(capacity, new DataCodeComparer())
		{
		}
	public	void	add(uint dataCode, DataType template)
		{
		// The cast keeps the numeric value. A repeated code throws from Dictionary.Add.
		DataCode.Value key = (DataCode.Value)dataCode;
		_map.Add(key, template);
		}
	}
}
