/*
 * Keeps the local list of prefix scrolls and the ids marked new. GetPrefixScrollList replaces the
 * list with the server's copy and clears dirty. addScroll, removeScroll and the new-id calls then
 * patch it locally. Capacity comes from property table values plus the account's bought
 * expansions.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using Pelteto.Protocol;

    /// <summary>
    /// The account's prefix scrolls. It is dirty when the server holds scrolls the local list has
    /// not seen yet (rewards), so the next view asks the server again.
    /// </summary>
    public class PrefixInventory
    {
        private List<PrefixData> _scrolls = new List<PrefixData>();
        private List<PrefixId> _newItemKeys = new List<PrefixId>();
        /// <summary>
        /// Starts true so the first view asks the server for the list.
        /// </summary>
        private bool _isDirty = true;

        public bool isDirty
        {
            get
            {
                return _isDirty;
            }
        }

        public void dirty()
        {
            _isDirty = true;
        }

        public void GetPrefixScrollList(List<PrefixScroll> list)
        {
            // Replaces the whole local list, so local additions not in the server's list are lost.
            _scrolls.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                _scrolls.Add(new PrefixData(list[i].prefixCode, list[i].prefixId, list[i].blessed));
            }
            _isDirty = false;
            // Reapplies the new marks to the freshly built PrefixData objects, which start with
            // isNew false.
            updateNewItems();
        }

        public int getScrollCount()
        {
            return _scrolls.Count;
        }

        public PrefixData[] getScrollsData()
        {
            // Returns a new array each call. Its elements are the same PrefixData objects held in
            // the list.
            return _scrolls.ToArray();
        }

        public void addScroll(PrefixData data)
        {
            // An id already present is ignored. Adding does not mark the scroll new or touch
            // dirty.
            if (findIndex(data.itemId) < 0)
            {
                _scrolls.Add(data);
            }
        }

        public void removeScroll(PrefixId id)
        {
            int index = findIndex(id);
            if (index >= 0)
            {
                _scrolls.RemoveAt(index);
            }
            // The id is dropped from the new marks even when the scroll was not in the list.
            _newItemKeys.Remove(id);
        }

        public void removeScrolls(List<PrefixId> ids)
        {
            for (int i = 0; i < ids.Count; i++)
            {
                removeScroll(ids[i]);
            }
        }

        /// <summary>
        /// Only records the id. Existing PrefixData.isNew stays unchanged until updateNewItems
        /// runs.
        /// </summary>
        public void addNewId(PrefixId id)
        {
            if (!_newItemKeys.Contains(id))
            {
                _newItemKeys.Add(id);
            }
        }

        public bool isNewItemKey(PrefixId id)
        {
            return _newItemKeys.Contains(id);
        }

        /// <summary>
        /// Sets each scroll's isNew from the new-id list, clearing it for ids no longer marked.
        /// </summary>
        public void updateNewItems()
        {
            for (int i = 0; i < _scrolls.Count; i++)
            {
                _scrolls[i].isNew = isNewItemKey(_scrolls[i].itemId);
            }
        }

        /// <summary>
        /// The base slot count plus the bought expansions.
        /// </summary>
        public int getPossiblePrefixAmount()
        {
            // For example, a base of 20, 3 expansions and 5 per expansion give 20 + 3 * 5 = 35
            // slots.
            return (int)(PropertyTable.inventoryPrefixMaxCount + Singleton<Account>.instance.prefixExpansionItemCount * PropertyTable.prefixExpandAmount);
        }

        public bool isFull()
        {
            // Uses >= so a list at exactly the limit, or above it, counts as full.
            return _scrolls.Count >= getPossiblePrefixAmount();
        }

        private int findIndex(PrefixId id)
        {
            for (int i = 0; i < _scrolls.Count; i++)
            {
                // A linear scan that returns the first match by == or -1.
                if (_scrolls[i].itemId == id)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
