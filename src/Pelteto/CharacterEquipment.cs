using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The equipment worn on a character's model: the weapons it holds in its hands.
    /// </summary>
    public class CharacterEquipment : MonoBehaviour
    {
        public Transform mainWeaponNode;
        public Transform subWeaponNode;

        EquipItem _mainWeapon;
        EquipItem _subWeapon;

        /// <summary>
        /// Replaces the held weapon models with the avatar's equipped ones.
        /// </summary>
        public void equipWeapons(AvatarBase avatar)
        {
            _mainWeapon = replace(_mainWeapon, avatar.getEquippedItem(EquipSlot.Value.MainWeapon), mainWeaponNode);
            _subWeapon = replace(_subWeapon, avatar.getEquippedItem(EquipSlot.Value.SubWeapon), subWeaponNode);
        }

        EquipItem replace(EquipItem current, EquipmentItem item, Transform node)
        {
            if (current != null)
            {
                current.unequipped();
                Destroy(current.gameObject);
            }
            if (item == null || node == null)
            {
                return null;
            }
            EquipItem equipItem = ResourceManager.instance.loadEquipItem(item.itemTemplate, GetComponent<CharacterSkill>());
            if (equipItem == null)
            {
                return null;
            }
            equipItem.attachTo(node, false);
            equipItem.equipped();
            return equipItem;
        }

        /// <summary>
        /// Worn items sit on weapon layers in battle; a preview camera draws only the
        /// character's layer, so they are moved onto it.
        /// </summary>
        public void syncEffectLayerCharacter()
        {
            EquipItem[] items = GetComponentsInChildren<EquipItem>(true);
            for (int i = 0; i < items.Length; ++i)
            {
                NGUITools.SetLayer(items[i].gameObject, gameObject.layer);
            }
        }
    }
}
