/*
 * Generic keyed store of read-only templates. A subclass fills the protected dictionary, usually
 * from its constructor. The most recently constructed table becomes the static instance that other
 * code reads. reset sets that instance back to null.
 */
using System.Collections.Generic;

namespace Pelteto
{
	public class BaseDataTable<TableType, DataType, KeyType> where TableType : class where DataType : class
	{
		/// <summary>
		/// Set by each constructor to the new table cast as TableType, so it is null when that cast
		/// fails. Because it is static on a generic class, each closed table type keeps its own
		/// instance.
		/// </summary>
		public	static	TableType	instance	= null;
		protected				Dictionary<KeyType, DataType> _map;

		/// <summary>
		/// With a null comparer, the dictionary uses the default equality for KeyType.
		/// </summary>
		public BaseDataTable(int capacity, IEqualityComparer<KeyType> comparer = null)
			{
			instance = this as TableType;

			if (comparer != null)
				{
				_map = new Dictionary<KeyType, DataType>(capacity, comparer);
				}
			else
				{
				_map = new Dictionary<KeyType, DataType>(capacity);
				}
            }
		public IEnumerable<DataType> templates {get { return _map.Values; } }
		public int templateCount {get { return _map.Count; } }
		public static	void	reset()
			{
			instance	= null;
			}
		public bool hasTemplate(KeyType key)
			{
			return _map.ContainsKey(key);
			}
		/// <summary>
		/// Uses TryGetValue, so a missing key returns null instead of throwing.
		/// </summary>
		public DataType getTemplate(KeyType key)
			{
			DataType template = null;

            _map.TryGetValue(key, out template);
            return template;
			}
		public static bool hasInstance()
			{
			return instance != null;
			}
		}
}
