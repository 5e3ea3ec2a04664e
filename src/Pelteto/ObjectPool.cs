/*
 * Reuses instances of one prefab. populate instantiates inactive copies into a stock list, acquire
 * moves one copy from stock to the acquired list and activates it, and release moves it back or
 * destroys it. Stock grows by chunkSize copies whenever acquire finds it empty, and clear or
 * collect destroy copies.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ObjectPool
    {
        const int capacity = 5;

        GameObject _prefab;
        Transform _parent;
        List<GameObject> _acquired = new List<GameObject>(capacity);
        List<GameObject> _stock = new List<GameObject>(capacity);
        int _chunkSize = 1;
        bool _isCleared;

        public ObjectPool(GameObject prefab, int preloadAmount, int chunkSize, Transform parent)
        {
            _prefab = prefab;
            _parent = parent;
            // Clamped so that a chunk of 0 or less still adds one copy when stock runs out; a
            // preloadAmount of 0 or less creates nothing.
            _chunkSize = Mathf.Max(1, chunkSize);

            populate(preloadAmount);
        }

        public int stockCount
        {
            get { return _stock.Count; }
        }

        public int acquiredCount
        {
            get { return _acquired.Count; }
        }

        public T acquire<T>() where T : Component
        {
            GameObject item = null;

            if (stockCount <= 0)
            {
                populate(_chunkSize);
            }

            if (stockCount <= 0)
            {
                return default(T);
            }

            item = _stock[0];
            _stock.RemoveAt(0);
            _acquired.Add(item);

            item.SetActive(true);

            Transform itemTr = item.transform;
            // Position and rotation are reset to the prefab's, so a reused copy does not keep its
            // last placement.
            itemTr.position = _prefab.transform.position;
            itemTr.rotation = _prefab.transform.rotation;

            // Returns null when the copy lacks a T component, yet the copy stays active and in the
            // acquired list.
            return item.GetComponent<T>();
        }

        public void release(GameObject item)
        {
            if (item == null)
            {
                return;
            }

            int index = _acquired.IndexOf(item);

            if (index >= 0)
            {
                // activeInHierarchy is also false under an inactive parent; such an item, like one
                // already deactivated, is destroyed rather than restocked.
                if (item.activeInHierarchy)
                {
                    item.SetActive(false);

                    _acquired.RemoveAt(index);
                    _stock.Add(item);
                }
                else
                {
                    _acquired.RemoveAt(index);
                    GameObject.Destroy(item);
                }
            }
            else
            {
                index = _stock.IndexOf(item);
                if (index >= 0)
                {
                    // 들어오는 item은 stock에 들어있는 item임. 따라서 release로 호출되면 안됨.
                }
                else
                {
                    // An item held in neither list is destroyed outright.
                    GameObject.Destroy(item);
                }
            }
        }

        /// <summary>
        /// Each pass removes index 0 from _acquired, so this loop ends.
        /// </summary>
        public void releaseAll()
        {
            while (_acquired.Count > 0)
            {
                // A destroyed GameObject compares equal to null in Unity. Such entries are dropped
                // here because release returns early on null and the loop would never advance.
                if (_acquired[0] == null)
                {
                    _acquired.RemoveAt(0);
                    continue;
                }

                release(_acquired[0]);
            }

        }

        public void clear()
        {
            _isCleared = true;

            for (int i = 0, size = _acquired.Count; i < size; i++)
            {
                GameObject go = _acquired[i];
                GameObject.Destroy(go);
            }

            _acquired.Clear();

            for (int i = 0, size = _stock.Count; i < size; i++)
            {
                GameObject go = _stock[i];
                GameObject.Destroy(go);
            }

            _stock.Clear();
        }

        /// <summary>
        /// Destroys only stock; acquired copies stay valid and can still be released back,
        /// refilling the stock.
        /// </summary>
        public void collect()
        {
            for (int i = 0, size = _stock.Count; i < size; i++)
            {
                GameObject go = _stock[i];
                GameObject.Destroy(go);
            }

            _stock.Clear();
        }

        public bool isManaged(GameObject item)
        {
            return isAcquired(item) || isInStock(item);
        }

        public bool isAcquired(GameObject item)
        {
            return _acquired.Contains(item);
        }

        public bool isInStock(GameObject item)
        {
            return _stock.Contains(item);
        }

        void populate(int count)
        {
            for (int i = 0; i < count; ++i)
            {
                GameObject item = GameObject.Instantiate(_prefab) as GameObject;
                item.SetActive(false);

                // Keeps the prefab's name instead of the one with the (Clone) suffix that
                // Instantiate adds.
                item.name = _prefab.name;

                _stock.Add(item);

                PoolableObject poolableObject = item.GetComponent<PoolableObject>();
                if (poolableObject != null)
                {
                    // Gives the copy a reference back to this pool.
                    poolableObject.initialize(this);
                }
            }
        }

    }
}
