/*
 * A serializable set of widget references for one prefix entry, with separate roots for the
 * inventory and catalog layouts. It also holds an item icon created on demand under
 * itemIconTransform. When setPrefixInfo gets a prefix, it activates that icon through
 * GUIObject.activate, keeps the returned component and passes the prefix on to it. When it gets
 * null, it hides the icon object if that object exists and is active.
 */
using System;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    [System.Serializable]
    public struct GUIPrefixItem
    {
        public GameObject InventoryInfo;
        public UILabel prefixName;
        public UILabel prefixDesc;
        public UILabel enchantedLabel;
        public GameObject selectd;
        public GameObject CatalogInfo;
        public UILabel prefixNameInCatalog;
        public GameObject spriteBlock;
        public UIButton spriteBtn;
        public Transform itemIconTransform;
        
        private GameObject _itemIconObject;
        private InventoryItemIcon _itemIcon;

        public void setPrefixInfo(PrefixData prefixData)
        {
            if (prefixData != null)
            {
                this._itemIcon = GUIObject.activate<InventoryItemIcon>(ref this._itemIconObject, "InventoryItemIcon", itemIconTransform);
                this._itemIcon.setPrefixInfo(prefixData);
            }
            else if (null != this._itemIconObject && this._itemIconObject.activeInHierarchy)
            {
                this._itemIconObject.SetActive(false);
            }
        }
    }
} // namespace Pelteto
