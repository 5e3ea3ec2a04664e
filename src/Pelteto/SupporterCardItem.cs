/*
 * Wraps an AvatarCard child for supporter lists and the catalog. The content setters first call
 * openCard, which gets the AvatarCard under this transform through GUIObject.activate and its
 * cached object reference, and then pass data to it. refresh and setBlock use that card directly,
 * so one of those setters must run first. Catalog mode also stores ownership and reward flags and
 * applies them to optional marker objects.
 */
using UnityEngine;

namespace Pelteto
{
    public class SupporterCardItem : MonoBehaviour
    {
        [SerializeField] GameObject selectArrow;

        [SerializeField] GameObject selectedBorders;

        [SerializeField] GameObject questionMark;
        [SerializeField] GameObject newFlag;
        [SerializeField] GameObject rewardFx;

        GameObject _avatarCardObject = null;
        AvatarCard _avatarCard = null;        
        bool _isOwned;
        bool _hasReward;

        public DataCode.Value supporterCode { get; private set; }

        public bool isBlocked { get; private set; }

        void Awake()
        {
            // The selection arrow starts hidden until activateArrow turns it on.
            this.selectArrow.SetActive(false);
        }

        public void refresh()
        {
            // Needs an earlier openCard call; until then _avatarCard is null.
            _avatarCard.refresh();
        }

        public void setfriendSupporterCard(DataCode.Value supporterId, ulong exp, bool isLongCard)
        {
            this.openCard();
            // Only this setter stores supporterCode; the other content setters leave it as it was.
            this.supporterCode = supporterId;
            _avatarCard.updateFriendSupporterInfo(supporterId, exp, isLongCard);
        }

        public void setBlock(bool isBlock)
        {
            // The flag is stored here as well as sent to the card, so isBlocked can be read back
            // later.
            this.isBlocked = isBlock;
            _avatarCard.setBlock(isBlock);
        }

        public void activateArrow(bool isSelectFromList)
        {
            this.selectArrow.SetActive(isSelectFromList); 
        }

        public void updateSupporterContents(NpcTemplate npcTemplate, Supporter supporter = null, bool isLongCard = true)
        {
            this.openCard();

            _avatarCard.updateSupporterContents(npcTemplate, supporter: supporter,
                isLongCard: isLongCard, isSlideCard: true);
        }

        public void updateCatalogContents(NpcTemplate npcTemplate, bool isOwned, bool hasReward)
        {
            this.openCard();

            // The catalog always uses the long slide card with no Supporter instance, so no
            // owned-supporter data is passed.
            _avatarCard.updateSupporterContents(npcTemplate,
                isLongCard: true, isSlideCard: true);

            _isOwned = isOwned;
            _hasReward = hasReward;

            upateMarks();
        }

        public void focusAvatar(bool state)
        {
            this.selectedBorders.SetActive(state);
        }

        void openCard()
        {
            // The cached reference is passed by ref so GUIObject.activate can fill or reuse it
            // across calls.
            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCard", this.transform);
        }

        /// <summary>
        /// Each marker is optional and skipped when unassigned. The question mark shows when the
        /// supporter is not owned, and both the new flag and the reward effect follow _hasReward.
        /// </summary>
        public void upateMarks()
        {
            if ( null != questionMark )
                questionMark.SetActive(!_isOwned);
            if ( null != newFlag )
                newFlag.SetActive(_hasReward);
            if ( null != rewardFx )
                rewardFx.SetActive(_hasReward);
        }
    }
}
