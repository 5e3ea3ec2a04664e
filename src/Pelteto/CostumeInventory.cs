/*
 * Holds one costume per group, keyed by group code. createCostume builds items from server
 * ItemInfo, and initCostumeInventory rebuilds the whole set from a list. Codes passed to
 * addNewCostume mark items as new only when updateNewCostumes runs.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using Pelteto.Protocol;

    /// <summary>
    /// The account's costumes by costume group, with the codes gained since the list was last
    /// seen marked as new.
    /// </summary>
    public class CostumeInventory
    {
        private Dictionary<int, CostumeItem> _costumes = new Dictionary<int, CostumeItem>();
        private HashSet<DataCode.Value> _newCostumes = new HashSet<DataCode.Value>();

        public void initCostumeInventory(List<ItemInfo> list)
        {
            // Only the costumes are cleared; the recorded new codes stay.
            _costumes.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                createCostume(list[i], false);
            }
        }

        /// <summary>
        /// A costume of a group already owned replaces it, as a grade-up keeps the group.
        /// </summary>
        public CostumeItem createCostume(ItemInfo info, bool isNew)
        {
            CostumeTemplate template = BaseDataTable<CostumeTable, CostumeTemplate, DataCode.Value>.instance.getTemplate(info.itemDataCode);
            // A code missing from the costume table yields null and nothing is stored.
            if (template == null)
            {
                return null;
            }

            CostumeItem item = new CostumeItem(template);
            item.itemId = info.itemId;
            item.isNew = isNew;
            // Prefix codes 1 and 2 go to slots 0 and 1, and an invalid code leaves its slot empty.
            if (DataCode.isValid((DataCode.Value)info.prefixCode1))
            {
                item.prefixSlot.attachPrefix(0, new Prefix(info.prefixCode1, info.blessed1));
            }
            if (DataCode.isValid((DataCode.Value)info.prefixCode2))
            {
                item.prefixSlot.attachPrefix(1, new Prefix(info.prefixCode2, info.blessed2));
            }
            // Storing under the group code means a second costume of a group overwrites the first.
            _costumes[item.costumeGroupCode] = item;
            return item;
        }

        public void addNewCostume(DataCode.Value costumeCode)
        {
            _newCostumes.Add(costumeCode);
        }

        public void updateNewCostumes()
        {
            foreach (CostumeItem item in _costumes.Values)
            {
                // Every item is reset from the set, so this also clears the isNew flag that
                // createCostume set on items whose code was never added.
                item.isNew = _newCostumes.Contains(item.itemCode);
            }
        }

        public CostumeItem getCostumeFromInventory(int costumeGroup)
        {
            CostumeItem item;
            // Returns null when no costume of the group is owned.
            _costumes.TryGetValue(costumeGroup, out item);
            return item;
        }

        public CostumeItem[] getCostumes()
        {
            // The array follows the dictionary's order and is a copy, so changing it leaves the
            // inventory as it is.
            CostumeItem[] items = new CostumeItem[_costumes.Count];
            _costumes.Values.CopyTo(items, 0);
            return items;
        }
    }
}
