/*
 * Each public setter that shows a new thing starts with clear, which empties the labels and hides
 * every mark, cover and prefix icon; then setIcon sets atlas, sprite and grade frame from a data
 * code. checkEquipInfo, setItemEquipState, setItemLockState and updatePrefixUI do not clear, so
 * they add to whatever a setter drew and belong after it. clear does not touch the picture; only
 * setIcon and setEmptyIconInfo change it.
 */
namespace Pelteto
{
    using UnityEngine;

    /// <summary>
    /// The icon of one item, pet or prefix: picture and grade frame from the item's code, amount or
    /// level, new/lock/equip marks, prefix icons and a dim cover for what cannot be used.
    /// </summary>
    public class InventoryItemIcon : MonoBehaviour
    {
        public UISprite itemImage;

        [SerializeField] private UISprite gradeFrame;
        [SerializeField] private UILabel amountLabel;
        [SerializeField] private UILabel enchantLabel;
        [SerializeField] private GameObject newMark;
        [SerializeField] private GameObject lockMark;
        [SerializeField] private GameObject equippedMark;
        [SerializeField] private GameObject betterMark;
        [SerializeField] private GameObject dimCover;
        [SerializeField] private GameObject cautionAP;
        [SerializeField] private UISprite[] prefixIcons;

        // The lowest pet activity points that still play without the tired caution.
        private const int TiredActivePoint = 3;

        /// <summary>
        /// Blanks the picture and frame too, which clear alone leaves.
        /// </summary>
        public void setEmptyIconInfo()
        {
            clear();
            itemImage.spriteName = string.Empty;
            gradeFrame.spriteName = string.Empty;
        }

        /// <summary>
        /// amount defaults to 0, so no label; setAmount also shows nothing for 1.
        /// </summary>
        public void setItemInfo(DataCode.Value itemCode, int amount = 0)
        {
            clear();
            setIcon(itemCode);
            setAmount(amount);
        }

        /// <summary>
        /// showAmount is off where the amount is written beside the icon.
        /// </summary>
        public void setItemInfo(InventoryItem item, bool showAmount = true)
        {
            clear();
            setIcon(item.itemCode);
            newMark.SetActive(item.isNew);

            EquipmentItem equipment = item as EquipmentItem;
            CostumeItem costume = item as CostumeItem;
            if (equipment != null)
            {
                // Enchant shows only above zero, e.g. 7 as +7; equipment never shows an amount.
                if (equipment.enchant > 0)
                {
                    enchantLabel.text = "+" + L10n.toIntString(equipment.enchant);
                }
                setItemLockState(equipment.lockState);
                updatePrefixUI(equipment.prefixSlot);
            }
            else if (costume != null)
            {
                updatePrefixUI(costume.prefixSlot);
            }
            else if (showAmount)
            {
                // Items that are neither equipment nor costume show their amount unless showAmount
                // is off.
                setAmount(item.amount);
            }
        }

        public void setCatalogEquipmentnfo(EquipTemplate template, bool owned)
        {
            clear();
            // A null template stops after the clear, leaving marks hidden and the picture as it
            // was.
            if (template == null)
            {
                return;
            }
            setIcon(template.equipCode);
            dimCover.SetActive(!owned);
        }

        /// <summary>
        /// Equipment below the top enchant level cannot be a compose material, so it is dimmed.
        /// </summary>
        public void setComposeEquipmentItemInfo(InventoryItem item, int maxEnchant)
        {
            setItemInfo(item, true);
            EquipmentItem equipment = item as EquipmentItem;
            // e.g. with maxEnchant 10, +10 is undimmed, +9 dimmed, and a non-equipment item always
            // dimmed.
            setItemEquipState(equipment != null && equipment.enchant >= maxEnchant ? ItemState.Equipable : ItemState.Unequipable);
        }

        /// <summary>
        /// Marks whether the avatar can wear the item and whether it beats what the shown
        /// character wears in that slot.
        /// </summary>
        public void checkEquipInfo(InventoryItem item, AvatarBase avatar, BaseCharacter equippedAvatar)
        {
            EquipmentItem equipment = item as EquipmentItem;
            if (equipment == null || avatar == null)
            {
                return;
            }

            // Class fit is checked before level, so an item failing both reads as Unequipable.
            ItemState state = ItemState.Equipable;
            if (!equipment.canEquip(avatar))
            {
                state = ItemState.Unequipable;
            }
            else if (!equipment.CheckLevel(avatar.currentLevel))
            {
                state = ItemState.LowLevel;
            }
            setItemEquipState(state);

            equippedMark.SetActive(avatar.getEquippedItemByItemId(equipment.itemId) != null);
            // The better mark is weighed only for a wearable item not already worn by the avatar
            // and only when a character to compare with is given; rings use the ring comparison,
            // everything else the slot's, and any positive gain shows it.
            if (state == ItemState.Equipable && equippedAvatar != null && !equippedMark.activeSelf)
            {
                int gain = EquipSlot.isRing(equipment.equipType)
                    ? avatar.compareRingsBattlePower(equippedAvatar, equipment)
                    : avatar.compareEquipmentBattlePower(equippedAvatar, equipment, equipment.getEquipSlot());
                betterMark.SetActive(gain > 0);
            }
        }

        public void setItemEquipState(ItemState state)
        {
            // Only Equipable leaves the icon undimmed; Unequipable and LowLevel both dim it.
            dimCover.SetActive(state != ItemState.Equipable);
        }

        public void setItemLockState(byte lockState)
        {
            // Only a lock state of 1 shows the mark; any other byte hides it.
            lockMark.SetActive(lockState == 1);
        }

        public void updatePrefixUI(ItemPrefixSlot prefixSlot)
        {
            for (int i = 0; i < prefixIcons.Length; ++i)
            {
                // A null slot hides every icon, which is how clear uses it; icons past
                // MaxPrefixCount always stay hidden.
                bool filled = prefixSlot != null && i < ItemPrefixSlot.MaxPrefixCount && prefixSlot.isPrefixSlotIsFilled(i);
                prefixIcons[i].gameObject.SetActive(filled);
                if (filled)
                {
                    DataCode.Value code = prefixSlot.prefix[i].asDataCode;
                    prefixIcons[i].atlas = ContentHelper.Item.getAtlas(code);
                    prefixIcons[i].spriteName = ContentHelper.Item.getIconName(code);
                }
            }
        }

        public void setPrefixInfo(PrefixData prefixData)
        {
            clear();
            setIcon(prefixData.prefixCode);
            newMark.SetActive(prefixData.isNew);
            equippedMark.SetActive(prefixData.isEquipped);
        }

        /// <summary>
        /// showCautionAP marks a tired pet (3 activity points or fewer); showAP writes its points.
        /// </summary>
        public void setPetInfo(PetData petData, bool showCautionAP, bool showAP)
        {
            clear();
            setIcon(petData.getDataCode());
            newMark.SetActive(petData.isNew);
            lockMark.SetActive(petData.isLock);
            equippedMark.SetActive(petData.isEquip);
            cautionAP.SetActive(showCautionAP && petData.activePoint <= TiredActivePoint);
            if (showAP)
            {
                // e.g. 7 of 10 points shows 7/10, written in the amount label.
                amountLabel.text = L10n.toIntString(petData.activePoint) + "/" + L10n.toIntString(petData.maxActivePoint);
            }
        }

        private void setIcon(DataCode.Value code)
        {
            itemImage.atlas = ContentHelper.Item.getAtlas(code);
            itemImage.spriteName = ContentHelper.Item.getIconName(code);
            gradeFrame.spriteName = ContentHelper.Item.getGradeSpriteName(code);
        }

        private void setAmount(int amount)
        {
            // e.g. 1 or 0 leave the label empty, 5 shows 5.
            amountLabel.text = amount > 1 ? L10n.toIntString(amount) : string.Empty;
        }

        private void clear()
        {
            amountLabel.text = string.Empty;
            enchantLabel.text = string.Empty;
            newMark.SetActive(false);
            lockMark.SetActive(false);
            equippedMark.SetActive(false);
            betterMark.SetActive(false);
            dimCover.SetActive(false);
            cautionAP.SetActive(false);
            updatePrefixUI(null);
        }
    }
}
