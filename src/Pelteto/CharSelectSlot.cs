/*
 * Fills one character-select slot in one of three ways: with a character's portrait, role mark,
 * level line, name and projected fatigue; as a locked slot showing its unlock price; or as an open
 * slot where a character can be created. updateData is the only public entry point. When it gets
 * null, it clears the character widgets and calls updateSlotState. That method compares slotindex
 * with the account's unlocked slot count and picks one of the two empty-slot layouts. slotState
 * records which of the three cases was shown last.
 */
using UnityEngine;

namespace Pelteto
{
    public class CharSelectSlot : MonoBehaviour
    {
        [SerializeField] CharSelectInfo info;
        /// <summary>
        /// Written only by updateData and the two empty-slot helpers, so it keeps its serialized or
        /// previous value until the first update.
        /// </summary>
        public charSelectState slotState;
        /// <summary>
        /// Compared directly with the account's unlocked slot count. A slot is locked only when its
        /// index is greater than that count, so with 3 unlocked slots, indices up to 3 count as
        /// open.
        /// </summary>
        public int slotindex;
        [System.Serializable]
        private struct CharSelectInfo
        {
            public UISprite portrait;
            public UISprite roleSprite;
            public UILabel level;
            public UILabel name;
            public UILabel expedition;
            public UILabel create;
            public UILabel gold;
            public UILabel cash;
            public UILabel subcash;
            public GameObject goldObject;
            public GameObject cashObject;
            public GameObject fatigueRoot;
            public UILabel fatigueAmount;
        }

        /// <summary>
        /// A null avatar means the slot holds no character. Clearing the portrait, role mark and
        /// labels first keeps an earlier character's data from showing behind the empty-slot
        /// layout.
        /// </summary>
        public void updateData(Pelteto.Avatar avatarInfo)
        {
            if (avatarInfo == null)
            {
                this.info.portrait.gameObject.SetActive(false);
                this.info.roleSprite.enabled = false;
                this.info.level.text = string.Empty;
                this.info.name.text = string.Empty;
                this.updateSlotState();
                return;
            }
            else
            {
                this.slotState = charSelectState.CretedCharacter;

                this.info.portrait.gameObject.SetActive(true);

                this.info.portrait.spriteName = avatarInfo.portaitName;

                //직업군 마크 스프라이트
                this.info.roleSprite.enabled = true;
                this.info.roleSprite.spriteName = ContentHelper.Supporter.getMarkByType(avatarInfo.playerTemplate.roleType);				

				// The level text is wrapped in the shared color format string, then joined with
				// the localized name of the avatar's data code.
				string lvString = string.Format(Colors.characterLevelColor, "Lv" + avatarInfo.currentLevel);

                this.info.level.text = string.Format("{0} {1}", lvString, L10n.getDataCodeName(avatarInfo.dataCode));
                this.info.name.text = avatarInfo.name;

                this.info.fatigueRoot.SetActive(true);
                // The shown fatigue includes points estimated to have recovered since the server
                // last recorded it, not just the stored value.
                this.info.fatigueAmount.text = getPreCalculatedFatigues(avatarInfo);
            }
        }
        /// <summary>
        /// Adds one point per full 10 minutes since the last update, capped at the maximum.
        /// Example: fatigue 5, max 20, 35 minutes elapsed gives 35/10 = 3.5, truncated to 3, so "8
        /// / 20". After 300 minutes, 5 + 30 = 35 is capped to "20 / 20". A stored value already at
        /// or above the maximum is shown as stored.
        /// </summary>
        private string getPreCalculatedFatigues(Pelteto.Avatar avatar)
        {
            uint maxFatigue = avatar.getMaxFatigueLimit();
            if (avatar.fatigue >= maxFatigue)
            {
                return string.Format("{0} / {1}", avatar.fatigue, maxFatigue);
            }
            else
            {
                // The stored update time is converted to server local time so it can be subtracted
                // from TimeManager.serverTime in the same frame of reference.
                System.DateTime fatigueTime = TimeManager.toServerLocalTime(avatar.fatigueUpdateTime);
                System.TimeSpan timeElapsed = TimeManager.serverTime - fatigueTime;
                int preCalculatedFatigue = avatar.fatigue;
                if (timeElapsed.TotalMinutes >= 10)
                {
                    preCalculatedFatigue = preCalculatedFatigue + (int)(timeElapsed.TotalMinutes / 10);
                    if (preCalculatedFatigue >= maxFatigue)
                    {
                        preCalculatedFatigue = (int)maxFatigue;
                    }
                }
                return string.Format("{0} / {1}", preCalculatedFatigue, maxFatigue);
            }
        }

        /// <summary>
        /// Chooses between the locked and the open empty layout. The fatigue root is hidden in both
        /// cases because an empty slot has no fatigue.
        /// </summary>
        private void updateSlotState()
        {
            uint unlockedSlotCount = Account.instance._slotCount;

            if (this.slotindex > unlockedSlotCount)
            {
                this.updateBeforePerchaseSlot();
            }
            else
            {
                this.updatePerchaseSlot();
            }
            this.info.fatigueRoot.SetActive(false);
        }

        /// <summary>
        /// Slot index 2 is priced in gold from a fixed property. Every other locked index builds
        /// its cash and subcash keys from slotindex - 1, so index 3 reads
        /// "cost.avatar.create2.cash" and "cost.avatar.create2.subcash".
        /// </summary>
        private void updateBeforePerchaseSlot()
        {
            this.slotState = charSelectState.beforePerchaseSlot;
            if (this.slotindex == 2)
            {
                //골드
                this.info.goldObject.gameObject.SetActive(true);
                this.info.gold.text = PropertyTable.avatarCreate1Gold.ToString();
            }
            else
            {
                this.info.cashObject.gameObject.SetActive(true);
                this.info.cash.text = PropertyTable.getUint32("cost.avatar.create" + (this.slotindex - 1) + ".cash").ToString();
                this.info.subcash.text = PropertyTable.getUint32("cost.avatar.create" + (this.slotindex - 1) + ".subcash").ToString();
            }
        }
        /// <summary>
        /// An unlocked empty slot hides both price objects and shows the create label instead.
        /// </summary>
        private void updatePerchaseSlot()
        {
            this.slotState = charSelectState.PerchaseSlot;
            this.info.goldObject.gameObject.SetActive(false);
            this.info.cashObject.gameObject.SetActive(false);
            this.info.create.gameObject.SetActive(true);
        }
    }
} // namespace Pelteto
