using System.Collections.Generic;

namespace Pelteto
{
    /// <summary>
    /// Several values per key, keys kept in order. Reading a key that has no values gives an
    /// empty list that stays under that key.
    /// </summary>
    public class MultiSortedDictionary<TKey, TValue>
    {
        readonly SortedDictionary<TKey, List<TValue>> _map = new SortedDictionary<TKey, List<TValue>>();

        public List<TValue> this[TKey key]
        {
            get
            {
                List<TValue> values;
                if (!_map.TryGetValue(key, out values))
                {
                    values = new List<TValue>();
                    _map.Add(key, values);
                }
                return values;
            }
        }

        public IEnumerable<TKey> keys
        {
            get { return _map.Keys; }
        }

        public void Add(TKey key, TValue value)
        {
            this[key].Add(value);
        }

        public bool ContainsKey(TKey key)
        {
            return _map.ContainsKey(key);
        }

        public void Clear()
        {
            _map.Clear();
        }
    }
}
