/*
 * Serializable holders for the NGUI widgets that make up item tooltips: a prefix-slot struct, a
 * base class that manages one inventory icon and a lock indicator, and a large and a small tooltip
 * that each add buttons and a collapsible description. The base class stores the object from
 * GUIObject.activate in _itemIcon, using a prefab name and itemIconTransform as parent. Call
 * setItemInfo, setCatalogEquipmentnfo or setEmptyIconInfo first. Until one of them sets _itemIcon,
 * setItemEquipState and updatePrefixUI do nothing.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    [Serializable]
    public struct GuiItemPrefix
    {
        public GameObject root;
        public UISprite icon;
        public UISprite grade;
        public UILabel name;
        public UILabel option;
        public UILabel guide;
        public UIButton attachButton;
        public UISprite attachSprite;
        public UISprite blessedIcon;

        // If the prefix slot is empty, clear slot information.
        public void clearPrefixInfo()
        {
            // empty slot: disable prefix icon.
            this.icon.enabled = false;

            // empty slot: hide grade rank image.
            this.grade.spriteName = "empty";
            // Setting the scale to zero hides the grade no matter which sprite is assigned. Code
            // that later fills this slot must restore the scale.
            this.grade.transform.localScale = Vector.zero3;

            // Only name and option are cleared. The root, guide and attachButton are left as they
            // were.
            this.name.text = string.Empty;
            this.option.text = string.Empty;

            // empty slot: initialize attach button.
            this.attachSprite.spriteName = "B_Plus";

            // icon - "서약" 표시.
            this.blessedIcon.gameObject.SetActive(false);
        }

    } //! GuiItemPrefix

    [Serializable]
    public class GUIItemInfoBase
    {
        public UILabel name;
        public UILabel attribute;
        public UILabel attributeValue;
        public UILabel grade;
        public UILabel equipType;
        public UILabel needLevel;
        public UILabel[] option;

        public UILabel battlePower;
        public GameObject itemLockBtnIcon;
        public GameObject itemLockedIcon;

        /// <summary>
        /// Both prefix slots are assigned in the inspector and are only read through the getters
        /// below.
        /// </summary>
        [SerializeField] private GuiItemPrefix prefixFirst;
        [SerializeField] private GuiItemPrefix prefixSecond;

        /// <summary>
        /// The getters return copies of the struct. Its fields are references, so clearPrefixInfo
        /// on a copy still changes the same widgets.
        /// </summary>
        public GuiItemPrefix getPrefixFirst() { return this.prefixFirst; }
        public GuiItemPrefix getPrefixSecond() { return this.prefixSecond; }

        public Transform itemIconTransform;
        private GameObject _itemIconObject;
        private InventoryItemIcon _itemIcon;

        public void setItemInfo(Pelteto.InventoryItem inventoryItem)
        {
            // For a null item, the icon object is only hidden if it exists and is active.
            // _itemIcon keeps its reference, so later equip-state or prefix calls still reach the
            // hidden icon.
            if (null != inventoryItem) {
                this._itemIcon = GUIObject.activate<InventoryItemIcon>(ref this._itemIconObject, "InventoryItemIcon", this.itemIconTransform);
                this._itemIcon.setItemInfo(inventoryItem, false);
            }
            else if (null != this._itemIconObject && this._itemIconObject.activeInHierarchy)
                this._itemIconObject.SetActive(false);
        }

        public void setCatalogEquipmentnfo(EquipTemplate template, bool owned)
        {
            // Unlike setItemInfo, this activates the icon without any null check on the template.
            this._itemIcon = GUIObject.activate<InventoryItemIcon>(ref this._itemIconObject, "InventoryItemIcon", this.itemIconTransform);
            this._itemIcon.setCatalogEquipmentnfo(template, owned);
        }

        public void setEmptyIconInfo()
        {
            this._itemIcon = GUIObject.activate<InventoryItemIcon>(ref this._itemIconObject, "InventoryItemIcon", this.itemIconTransform);
            this._itemIcon.setEmptyIconInfo();
        }

        /// <summary>
        /// Returns silently until one of the three icon setters has stored _itemIcon.
        /// </summary>
        public void setItemEquipState(ItemState itemState)
        {
            if (null == this._itemIcon)
                return;

            this._itemIcon.setItemEquipState(itemState);
        }

        public void updatePrefixUI(ItemPrefixSlot itemPrefixSlot)
        {
            if (null == this._itemIcon)
                return;

            this._itemIcon.updatePrefixUI(itemPrefixSlot);
        }

        public void setItemLockState(byte itemLockState)
        {
            // The icon is updated before the guard below, so it receives the lock state even when
            // the tooltip's own lock objects are missing.
            if (null != this._itemIcon) {
                this._itemIcon.setItemLockState(itemLockState);
            }

            // Returns early if either lock object is unassigned, even though only itemLockedIcon
            // is switched.
            if (null == this.itemLockBtnIcon || null == this.itemLockedIcon)
                return;

            // Only the value 1 shows the locked icon. Any other byte, for example 0 or 2, hides
            // it.
            if ((byte) 1 == itemLockState)
                this.itemLockedIcon.SetActive(true);
            else this.itemLockedIcon.SetActive(false);
        }

        public void showLockBtn(bool myInfo)
        {
            // Unlike setItemLockState, this does not check itemLockBtnIcon for null.
            itemLockBtnIcon.SetActive(myInfo);
        }
    } //! GUIItemInfoBase

    [Serializable]
    public class GUIItemTooltip : GUIItemInfoBase
    {
        public GameObject sellDisassmbelButton;
        public GameObject sellButton;
        public GameObject equipButton;
        public GameObject disassembleButton;
        public GameObject toggleRingButton;
        public GameObject toggleDescButton;

        // 현재 강화/전승 버튼은 사용되지 않습니다. 
        // 기존 버튼은 현재 아이템 노드로 대체되었습니다. 
        public GameObject enhanceButton;
        public GameObject unitforumButton;

        public GameObject ConsumableUseButton; // 소모성 아이템의 사용 버튼
        public GameObject itemLevelUp; // 아이템 노드의 레벨업 버튼
        public GameObject composeButton; // 합성 버튼
        public UISprite toggleArrow;
        public UILabel message;
        public UILabel equipText;
        public UILabel equippedItemLabel;
        public UILabel toggleRingLabel;
        public UILabel consumableUseLabel; // 소모성 아이템의 사용 버튼 텍스트
        public UILabel sellDisassmbelLable;
        public UILabel enhanceButtonLabel;
        public UILabel composeButtonLabel;

        /// <summary>
        /// toggleMessage does not change toggleOn. Flip the flag first, then call toggleMessage to
        /// apply it.
        /// </summary>
        public bool toggleOn;

        public void toggleMessage()
        {
            this.message.gameObject.SetActive(this.toggleOn);

            // The arrow is drawn unflipped while the message is shown and flipped vertically while
            // it is collapsed.
            if (this.toggleOn == true)
                this.toggleArrow.flip = UIBasicSprite.Flip.Nothing;
            else
                this.toggleArrow.flip = UIBasicSprite.Flip.Vertically;
        }
    } //! GUIItemTooltip

    [Serializable]
    public class GUISmallItemTooltip : GUIItemInfoBase
    {
        /// <summary>
        /// Works like GUIItemTooltip but has fewer buttons and adds a close button.
        /// </summary>
        public GameObject toggleDescButton;
        public GameObject closeButton;

        public GameObject ConsumableUseButton; // 소모성 아이템 사용 버튼
        public UISprite toggleArrow;
        public UILabel message;
        public UILabel consumableUseLabel;

        public bool toggleOn;

        public void toggleMessage()
        {
            // Same order as the large tooltip: set toggleOn, then call this method to show or hide
            // the message and point the arrow.
            this.message.gameObject.SetActive(this.toggleOn);

            if (this.toggleOn == true)
                this.toggleArrow.flip = UIBasicSprite.Flip.Nothing;
            else
                this.toggleArrow.flip = UIBasicSprite.Flip.Vertically;
        }
    } //! GUISmallItemTooltip
}
