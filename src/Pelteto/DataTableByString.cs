/*
 * Fixes the key type to string with the default comparer. A repeated key throws on add.
 */
namespace Pelteto
{
	public class DataTableByString<TableType, DataType> : BaseDataTable<TableType, DataType, string> where TableType : class where DataType : class
		{
		public	DataTableByString(int capacity) : base(capacity)
			{
			}
		public	void	add(string key, DataType template)
			{
			_map.Add(key, template);
			}
		}
}
