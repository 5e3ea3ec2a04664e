using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A supporter card in the compose lists with the number of its cards offered or selected;
    /// a click hands the supporter to callback.
    /// </summary>
    public class ComposeCardItem : MonoBehaviour
    {
        [SerializeField] private Transform avatarCardStand;
        [SerializeField] private UILabel amountLabel;

        public Action<Supporter> callback;

        public Supporter supporter { get; private set; }
        public int currentAmount { get; private set; }

        /// <summary>The supporter id, which the compose popup matches selections by.</summary>
        public int supporterGroup
        {
            get { return supporter.supporterId; }
        }

        private GameObject _avatarCardObject;
        private AvatarCard _avatarCard;

        public void setAvatarCard(Supporter supporterData, int amount)
        {
            supporter = supporterData;
            currentAmount = amount;

            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", avatarCardStand);
            _avatarCard.setAvatarCard(supporterData, false, PartyType.None, true);
            amountLabel.text = string.Format("x{0}", amount);
        }

        public void gevClicked()
        {
            if (callback != null)
            {
                callback(supporter);
            }
        }
    }
}
