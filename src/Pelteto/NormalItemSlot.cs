/*
 * A slot that activates an InventoryItemIcon under its own transform, through GUIObject.activate,
 * when setItemIcon is called. It exposes that icon through inventoryItemIcon, which returns null
 * until then.
 */
using UnityEngine;

namespace Pelteto
{
    public class NormalItemSlot : MonoBehaviour
    {
        public GameObject selectEffect;
        public InventoryItemIcon inventoryItemIcon
        {
            get
            {
                return this._inventoryItemIcon;
            }
        }

        private InventoryItemIcon _inventoryItemIcon;
        private GameObject _inventoryItemObject;

        public void setItemIcon()
        {
            this._inventoryItemIcon = GUIObject.activate<InventoryItemIcon>(ref this._inventoryItemObject, "InventoryItemIcon", this.transform);
        }

    }
} // namespace Pelteto
