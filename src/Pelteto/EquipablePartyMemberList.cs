using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Cards of the party members who can wear a new reward item, each with the battle power the
    /// item would add or take away. Shown only when the item is better for one of them.
    /// </summary>
    public class EquipablePartyMemberList : MonoBehaviour
    {
        [SerializeField]
        Transform[] memberSlots;
        [SerializeField]
        UILabel[] battlePowerLabels;

        GameObject[] _cardObjects;
        bool _isUpperItem;

        public bool isUpperItem()
        {
            return _isUpperItem;
        }

        public void closeMembers()
        {
            gameObject.SetActive(false);
        }

        public void openMembersAndGetItemBattlePower(EquipmentItem item, List<AvatarBase> members, ClearResultMenu clearResultMenu)
        {
            _isUpperItem = false;
            if (_cardObjects == null)
            {
                _cardObjects = new GameObject[memberSlots.Length];
            }

            for (int i = 0; i < memberSlots.Length; ++i)
            {
                bool hasMember = i < members.Count;
                memberSlots[i].gameObject.SetActive(hasMember);
                if (!hasMember)
                {
                    continue;
                }

                AvatarCard card = GUIObject.activate<AvatarCard>(ref _cardObjects[i], "AvatarCardMini", memberSlots[i]);
                card.setAvatarCard(members[i], false);

                int change = getItemBattlePower(members[i], item);
                battlePowerLabels[i].text = change > 0 ? L10n.getUpperArrowNumber(change) : "▼ " + L10n.toIntString(-change);
                battlePowerLabels[i].color = change > 0 ? Colors.itemUpper : Colors.itemLower;
                if (change > 0)
                {
                    _isUpperItem = true;
                }
            }

            gameObject.SetActive(_isUpperItem);
        }

        /// <summary>
        /// Battle power change if the member put the item on; a ring goes to the slot that gains more.
        /// </summary>
        int getItemBattlePower(AvatarBase member, EquipmentItem item)
        {
            GameManager gameManager = MonoSingleton<GameManager>.instance;
            EquipSlot.Value slot = item.getEquipSlot();
            bool isRing = EquipSlot.isSlotRing(slot);

            if (member.isPlayer)
            {
                Avatar avatar = member as Avatar;
                return isRing ? gameManager.comparePlayerRingBattlePower(avatar, item, ref slot) : gameManager.comparePlayerEquipmentBattlePower(avatar, item, slot);
            }
            Supporter supporter = member as Supporter;
            return isRing ? gameManager.compareNpcRingBattlePower(supporter, item, ref slot) : gameManager.compareNpcEquipmentBattlePower(supporter, item, slot);
        }
    }
}
