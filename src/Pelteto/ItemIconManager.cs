/*
 * Passes item, prefix and description settings on to an InventoryItemIcon reached through the icon
 * property, which asks GUIObject.activate for it each time using the cached _iconObject and
 * iconRoot. The description label is set directly.
 */
namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// An item icon made on first use under iconRoot, with a description label beside it.
    /// </summary>
    public class ItemIconManager : MonoBehaviour
    {
        [SerializeField] private Transform iconRoot;
        [SerializeField] private UILabel itemDesc;

        /// <summary>
        /// Passed by ref to GUIObject.activate on every icon access, so it keeps the icon object
        /// between calls.
        /// </summary>
        private GameObject _iconObject;

        private InventoryItemIcon icon
        {
            get
            {
                return GUIObject.activate<InventoryItemIcon>(ref _iconObject, "InventoryItemIcon", iconRoot);
            }
        }

        public void setItemInfo(DataCode.Value itemCode)
        {
            icon.setItemInfo(itemCode);
        }

        public void setItemInfo(InventoryItem item, bool showAmount = true)
        {
            icon.setItemInfo(item, showAmount);
        }

        public void setPrefixInfo(PrefixData prefixData)
        {
            icon.setPrefixInfo(prefixData);
        }

        public void setItemDesc(string desc)
        {
            itemDesc.text = desc;
        }
    }
}
